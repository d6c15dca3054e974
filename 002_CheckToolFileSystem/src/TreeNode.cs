/*
 * Implements a generic tree in which each node holds one data item, a parent link and an ordered
 * child list. AddChildren is the only member that grows the list, and it also sets the child's
 * Parent. Root, Ancestors and Level walk up through Parent links, while Descendants and
 * AsEnumerable walk down in depth-first pre-order. Height, IndexOfTraversal and MaxDegreeOfTree
 * are recomputed from those walks on every read.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Check.Tool.FileSystem
{
public class TreeNode<T> : ITreeNode<T>
{
    #region 构造函数
    #region 无参构造函数
    /// <summary>
    /// 防止扩展类中调用无参构造函数
    /// <para/> 添加了protected关键字修饰符
    /// </summary>
    protected TreeNode()
    {
        // Creating the list here gives every constructor path a non-null child list, including the
        // public constructor, which chains to this one.
        this._children = new List<ITreeNode<T>>();
    }
    #endregion

    #region public TreeNode(T item) 带参构造函数
    /// <summary>
    /// 带参构造函数
    /// </summary>
    public TreeNode(T item)
        : this()
    {
        this.Data = item;
    }
    #endregion
    #endregion

    #region 成员及属性
    #region private List<ITreeNode<T>> _children; 所有的派生节点
    /// <summary>
    /// 所有的派生节点
    /// </summary>
    private List<ITreeNode<T>> _children;
    #endregion
    #endregion

    #region 增加子节点
    /// <summary>
    /// 增加子节点
    /// </summary>
    /// <param name="child"></param>
    public void AddChildren(ITreeNode<T> child)
    {
        // Adding the same child twice is ignored. If the child already sits in another node's
        // list, only its Parent is reassigned, and it stays in that other list.
        if (!this._children.Contains(child))
        {
            child.Parent = this;
            this._children.Add(child);
        }
    }
    #endregion

    #region 基本信息 T Data、树节点ITreeNode<T> Root、Parent父节点、Ancestors祖先节点
    #region T Data 节点存储的数据
    /// <summary>
    /// 节点存储的数据
    /// </summary>
    public T Data { get; private set; }
    #endregion

    #region ITreeNode<T> Root 获取树节点的根
    /// <summary>
    /// 获取树节点的根
    /// </summary>
    public ITreeNode<T> Root
    {
        get
        {
            ITreeNode<T> root = this;
            // Climbs Parent links until it reaches a node with none, so a root returns itself.
            while (root.Parent != null)
            {
                root = root.Parent;
            }
            return root;
        }
    }
    #endregion

    #region ITreeNode<T> Parent 父节点
    /// <summary>
    /// 父节点
    /// </summary>
    public ITreeNode<T> Parent { get; set; }
    #endregion

    #region IEnumerable<ITreeNode<T>> Ancestors 获取祖先列表
    /// <summary>
    /// 获取祖先列表
    /// </summary>
    public IEnumerable<ITreeNode<T>> Ancestors
    {
        get
        {
            ITreeNode<T> node = this.Parent;
            // Yields the nearest ancestor first (parent, then grandparent, up to the root), so a
            // root yields nothing.
            while (node != null)
            {
                yield return node;
                node = node.Parent;
            }
        }
    }
    #endregion
    #endregion

    #region 下级节点 已知的children、后代节点、兄弟节点、兄弟编号
    #region IEnumerable<ITreeNode<T>> Children 获取树节点的赋值子节点
    /// <summary>
    /// 获取树节点的赋值子节点
    /// </summary>
    public IEnumerable<ITreeNode<T>> Children
    {
        get
        {
            return this._children;
        }
    }
    #endregion

    #region IEnumerable<ITreeNode<T>> Descendants {get} 深度遍历的方式获取所有子节点
    /// <summary>
    /// 深度遍历的方式获取所有子节点
    /// </summary>
    public IEnumerable<ITreeNode<T>> Descendants
    {
        get
        {
            // Children are pushed in reverse so the first child is popped first, which gives
            // pre-order: for children A (with child B) and C, the order is A, B, C.
            Stack<ITreeNode<T>> stack = new Stack<ITreeNode<T>>(this.Children.Reverse());
            while (stack.Count > 0)
            {
                ITreeNode<T> node = stack.Pop();
                yield return node;

                // Each popped node's children are also pushed in reverse, so its whole subtree is
                // yielded before the next sibling is popped.
                foreach (var n in node.Children.Reverse()) stack.Push(n);
            }
        }
    }
    #endregion

    #region IEnumerable<ITreeNode<T>> Siblings 同级节点
    /// <summary>
    /// 同级节点
    /// </summary>
    public IEnumerable<ITreeNode<T>> Siblings
    {
        get
        {
            var parent = this.Parent;
            // A root returns null rather than an empty sequence, so callers must check for null.
            if (parent == null) return null;
            var siblings = parent.Children;
            if (siblings == null) return null;
            // Filters the parent's children by reference and lazily, so later additions to the
            // parent show up when the result is enumerated.
            return siblings.Where<ITreeNode<T>>(node => node != this);
        }
    }
    #endregion

    #region IndexOfSibling 同级兄弟编号
    /// <summary>
    /// 本节点在兄弟节点中的编号
    /// </summary>
    public int IndexOfSiblings
    {
        get
        {
            // 根元素
            if (this.Parent == null) return 0;
            // Counts the children ahead of this node in the parent's list, so the third child
            // gives 2.
            int index = 0;
            foreach (var node in this.Parent.Children)
            {
                if (node == this) break;
                index++;
            }
            return index;
        }
    }
    #endregion

    #region IndexOfTraversal 全树编号
    /// <summary>
    /// 按照树状顺序，本节点在树中的遍历编号
    /// </summary>
    public int IndexOfTraversal
    {
        get
        {
            // Builds the whole tree's pre-order list from the root on every read, so the root is 0
            // and its first child is 1.
            return this.Root.AsEnumerable().ToList<ITreeNode<T>>().IndexOf(this);
        }
    }
    #endregion
    #endregion

    #region 统计信息
    #region Level
    public int Level
    {
        get
        {
            var parent = this.Parent;
            // A root is level 1, so a grandchild of the root is level 3.
            return (parent == null) ? 1 : parent.Level + 1;
        }
    }
    #endregion

    #region 本树高度
    /// <summary>
    /// 本树高度
    /// </summary>
    public int Height
    {
        get
        {
            // Counts the nodes on the longest downward path. A leaf gives 1, and a node at level 2
            // whose deepest descendant is at level 4 gives 4 - 2 + 1 = 3.
            return (this.Descendants.Any() ? this.Descendants.Select(node => node.Level).Max() - this.Level : 0) + 1;
        }
    }
    #endregion

    #region 本节点度
    /// <summary>
    /// 本节点度
    /// </summary>
    public int Degree
    {
        get
        {
            var children = this.Children;
            return (children == null) ? 0 : children.Count<ITreeNode<T>>();
        }
    }
    #endregion

    #region 本树度
    /// <summary>
    /// 本树度
    /// <para>最大的节点度就是本树的度</para>
    /// </summary>
    public int MaxDegreeOfTree
    {
        get
        {
            // Compares this node's degree with the largest degree among its descendants, so a lone
            // leaf gives 0.
            return Math.Max(this.Degree, this.Descendants.Any() ? this.Descendants.Select(node => node.Degree).Max() : 0);
        }
    }
    #endregion
    #endregion

    #region 树状属性
    #region 是否树顶端节点
    /// <summary>
    /// 本节点是否是根节点
    /// </summary>
    public bool IsRoot
    {
        get
        {
            return this.Parent == null;
        }
    }
    #endregion

    #region 是否最末端节点
    /// <summary>
    /// 本节点在树中是叶节点
    /// </summary>
    public bool IsLeaf
    {
        get
        {
            return this.Degree == 0;
        }
    }
    #endregion

    #region 有无子节点
    /// <summary>
    /// 本节点是否有自己的子节点
    /// </summary>
    public bool HasChild
    {
        get
        {
            return !this.IsLeaf;
        }
    }
    #endregion
    #endregion

    #region 遍历树状结构
    /// <summary>
    /// 以本节点为根节点，按照深度优先的原则遍历整棵树
    /// </summary>
    public IEnumerable<ITreeNode<T>> AsEnumerable()
    {
        // 这样默认包括本身
        yield return this; // 开始时返回自己

        // Yields this node first, then the same pre-order sequence as Descendants.
        foreach (var node in this.Descendants)
            yield return node;
    }
    #endregion
}
}
