using System;
using TalriTia.Net.Annotations;

namespace CYVEREX.Framework.UI
{
    /// <summary>
    /// 描述一个框架的厚度
    /// </summary>
    public struct Thickness
    {
        /// <summary>
        /// Fields are readonly, so an instance never changes after construction; default(Thickness)
        /// equals Zero.
        /// </summary>
        private readonly float _left;
        private readonly float _right;
        private readonly float _bottom;
        private readonly float _top;
        /// <summary>
        /// 使用一个值初始化结构的新实例
        /// </summary>
        /// <param name="firstValue">四边</param>
        public Thickness(float firstValue)
        {
            _right = firstValue;
            _bottom = firstValue;
            _left = firstValue;
            _top = firstValue;
        }

        /// <summary>
        /// 使用四个值初始化结构的新实例
        /// </summary>
        /// <param name="left">左边</param>
        /// <param name="top">上边</param>
        /// <param name="right">右边</param>
        /// <param name="bottom">下边</param>
        public Thickness(float left, float top, float right, float bottom)
        {
            // Arguments run left, top, right, bottom, unlike the field order; new Thickness(1, 2,
            // 3, 4) gives Left 1, Top 2, Right 3, Bottom 4.
            _left = left;
            _right = right;
            _bottom = bottom;
            _top = top;
        }

        /// <summary>
        /// 使用两个值初始化结构的新实例
        /// </summary>
        /// <param name="leftRight">左右边</param>
        /// <param name="topBottom">上下边</param>
        public Thickness(float leftRight , float topBottom)
        {
            // new Thickness(5, 10) gives Left and Right 5, Top and Bottom 10.
            _left = leftRight;
            _right = leftRight;
            _bottom = topBottom;
            _top = topBottom;
        }

        /// <summary>
        /// 表示一个无效状态 <see cref="Thickness" />
        /// </summary>
        /// <value><see cref="NaN" /></value>
        public static Thickness NaN => new Thickness(float.NaN);

        /// <summary>
        /// 表示没有厚度的值
        /// </summary>
        /// <value><see cref="Zero" /></value>
        public static Thickness Zero => new Thickness(0);

        /// <summary>
        /// 获取此框架的底部边缘厚度
        /// </summary>
        /// <value>底部边缘厚度</value>
        public float Bottom { get { return _bottom; } }

        /// <summary>
        /// 获取此框架的左边缘厚度
        /// </summary>
        /// <value>左边缘厚度</value>
        public float Left { get { return _left; } }

        /// <summary>
        /// 获取此框架的右边缘厚度
        /// </summary>
        /// <value>右边缘厚度</value>
        public float Right { get { return _right; } }

        /// <summary>
        /// 获取此框架的顶部边缘厚度
        /// </summary>
        /// <value>顶部边缘厚度</value>
        public float Top { get { return _top; } }

        /// <summary>
        /// 比较两个Thickness实例是否相同
        /// </summary>
        /// <param name="point1">要比较的第一个Thickness</param>
        /// <param name="point2">要比较的第二个Thickness</param>
        /// <returns>如果比较的实例相同为真，反之为假</returns>
        public static bool operator == (Thickness point1, Thickness point2)
        {
            // Goes through Equals, so Thickness.NaN == Thickness.NaN is true, unlike == on the
            // float fields themselves.
            return point1.Equals(point2);
        }

        /// <summary>
        /// 比较两个Thickness实例是否不相同
        /// </summary>
        /// <param name="point1">要比较的第一个Thickness</param>
        /// <param name="point2">要比较的第二个Thickness</param>
        /// <returns>如果比较的实例不相同为真，反之为假</returns>
        public static bool operator != (Thickness point1, Thickness point2)
        {
            return !point1.Equals(point2);
        }


        /// <summary>
        /// 确定该实例的数值和指定的实例值相同
        /// </summary>
        /// <param name="other">要比较的对象值</param>
        /// <returns>如果相同，则为真，反之为假</returns>
        public bool Equals(Thickness other)
        {
            // Uses float.Equals rather than ==, so two NaN edges count as equal and Thickness.NaN
            // equals itself.
            return other.Bottom.Equals(Bottom) && other.Left.Equals(Left) && other.Right.Equals(Right) && other.Top.Equals(Top);
        }

        /// <summary>
        /// 确定此实例是否等于指定的对象
        /// </summary>
        /// <param name="obj">作比较的对象</param>
        /// <returns>当前实例是否等于值为真，反之为假</returns>
        public override bool Equals([NotNull] object obj)
        {
            // obj must not be null, as its NotNull mark says, because GetType is called on it
            // directly; only a boxed Thickness can match.
            if(obj.GetType() != typeof(Thickness))
                return false;
            return Equals((Thickness)obj);
        }

        /// <summary>
        /// 获取该实例的哈希码
        /// </summary>
        /// <returns>哈希码</returns>
        public override int GetHashCode()
        {
            // Each field gets a different multiplier, so swapping Left and Right usually changes
            // the hash; overflow wraps in the default unchecked context.
            int hashCode = Bottom.GetHashCode();
            hashCode = (hashCode * 197) ^ Left.GetHashCode();
            hashCode = (hashCode * 297) ^ Right.GetHashCode();
            hashCode = (hashCode * 397) ^ Top.GetHashCode();
            return hashCode;
        }
    }
}
