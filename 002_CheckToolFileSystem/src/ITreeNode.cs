using System.Collections.Generic;

namespace Check.Tool.FileSystem
{
    /// <summary>
    /// 树节点
    /// </summary>
    public interface ITreeNode<T>
    {
        /// <summary>
        /// 节点存储的数据
        /// </summary>
        T Data { get; }

        /// <summary>
        /// 获取树节点的根
        /// </summary>
        ITreeNode<T> Root { get; }

        /// <summary>
        /// 父节点
        /// </summary>
        ITreeNode<T> Parent { get; set; }

        /// <summary>
        /// 获取祖先列表
        /// </summary>
        IEnumerable<ITreeNode<T>> Ancestors { get; }

        /// <summary>
        /// 获取树节点的赋值子节点
        /// </summary>
        IEnumerable<ITreeNode<T>> Children { get; }

        /// <summary>
        /// 深度遍历的方式获取所有子节点
        /// </summary>
        IEnumerable<ITreeNode<T>> Descendants { get; }

        /// <summary>
        /// 同级节点
        /// </summary>
        IEnumerable<ITreeNode<T>> Siblings { get; }

        /// <summary>
        /// 本节点在兄弟节点中的编号
        /// </summary>
        int IndexOfSiblings { get; }

        /// <summary>
        /// 按照树状顺序，本节点在树中的遍历编号
        /// </summary>
        int IndexOfTraversal { get; }

        /// <summary>
        /// Depth counted from the root: the root is 1 and each step down adds 1. It is recomputed
        /// by walking up the parents on every read.
        /// </summary>
        int Level { get; }

        /// <summary>
        /// 本树高度
        /// </summary>
        int Height { get; }

        /// <summary>
        /// 本节点度
        /// </summary>
        int Degree { get; }

        /// <summary>
        /// 本树度
        /// </summary>
        int MaxDegreeOfTree { get; }

        /// <summary>
        /// 本节点是否是根节点
        /// </summary>
        bool IsRoot { get; }

        /// <summary>
        /// 本节点在树中是叶节点
        /// </summary>
        bool IsLeaf { get; }

        /// <summary>
        /// 本节点是否有自己的子节点
        /// </summary>
        bool HasChild { get; }

        /// <summary>
        /// 以本节点为根节点遍历整棵树
        /// </summary>
        IEnumerable<ITreeNode<T>> AsEnumerable();
    }
}
