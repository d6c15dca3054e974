/*
 * Holds the match features of a layer in insertion order and offers add, remove and enumeration
 * over a private list. The generic methods accept any subclass of MatchCheckFeature and store it
 * as the base type. Adding or removing while a foreach over this collection is running throws. For
 * that reason, UpdateFeatures in the contour layer collects its removals before applying them.
 */
using System.Collections;
using System.Collections.Generic;

namespace DRAMELIO.Check.VectorEdgeMatch
{
    /// <summary>
    /// 匹配检查要素集合
    /// </summary>
    public class MatchCheckFeatureCollection : MatchCheckObject, IEnumerable<MatchCheckFeature>
    {
        /// <summary>
        /// 存储匹配检查要素的列表
        /// </summary>
        private List<MatchCheckFeature> mMatchCheckFeatures;
        /// <summary>
        /// 匹配检查要素集合数量
        /// </summary>
        public int Count { get { return mMatchCheckFeatures.Count; } }

        /// <summary>
        /// 构造函数
        /// </summary>
        public MatchCheckFeatureCollection()
        {
            mMatchCheckFeatures = new List<MatchCheckFeature>();
        }

        /// <summary>
        /// 泛型方法，添加匹配检查要素对象
        /// </summary>
        /// <typeparam name="T">匹配检查要素的子类：LineMatchCheckFeaure匹配检查线要素;
        /// AreaMatchCheckFeaure匹配检查面要素</typeparam>
        /// <param name="value"></param>
        public void Add<T>(T value) where T : MatchCheckFeature
        {
            mMatchCheckFeatures.Add(value);
        }

        /// <summary>
        /// 泛型方法，添加多个匹配检查要素对象
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="values"></param>
        public void AddRange<T>(IEnumerable<T> values) where T : MatchCheckFeature
        {
            // Items are appended in the order the sequence yields them; a null sequence throws.
            mMatchCheckFeatures.AddRange(values);
        }

        /// <summary>
        /// 泛型方法，删除匹配检查要素对象
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="value"></param>
        public void Remove<T>(T value) where T : MatchCheckFeature
        {
            // List.Remove drops only the first matching entry and does nothing if the value is
            // absent.
            mMatchCheckFeatures.Remove(value);
        }

        public IEnumerator<MatchCheckFeature> GetEnumerator()
        {
            return this.mMatchCheckFeatures.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.mMatchCheckFeatures.GetEnumerator();
        }
    }
}
