using System.Windows;
using System.Windows.Media;

namespace QuanoRix.ValreNex.Common
{
    public class Helper
    {

        /// <summary>  
        /// 遍历父级元素
        /// </summary>  
        public static T FindParent<T>(DependencyObject i_dp) where T : DependencyObject
        {
            // Throws for non-visual elements, since VisualTreeHelper accepts only Visual or
            // Visual3D.
            DependencyObject tmp = VisualTreeHelper.GetParent(i_dp);

            if (tmp != null)
            {
                if (tmp is T)
                {
                    return (T)tmp;
                }
                else
                {
                    // Recursion depth equals ancestor distance.
                    tmp = FindParent<T>(tmp);
                    if (tmp != null && tmp is T)
                    {
                        return (T)tmp;
                    }
                }
            }
            return null;
        }

    }
}
