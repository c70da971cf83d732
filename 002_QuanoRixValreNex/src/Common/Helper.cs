/*
 * Provides a generic search of the WPF visual tree that climbs from an element through its
 * ancestors to the nearest one of a requested type.
 */
using System.Windows;
using System.Windows.Media;

namespace QuanoRix.ValreNex.Common
{
    public class Helper
    {

        /// <summary>  
        /// 遍历父级元素
        /// </summary>  
        public static T FindParent<T>(DependencyObject child) where T : DependencyObject
        {
            // Each call looks one level up, and recursion continues until a match is found or the
            // root, whose parent is null, ends the search with null.
            DependencyObject parent = VisualTreeHelper.GetParent(child);

            if (parent != null)
            {
                if (parent is T)
                {
                    return (T)parent;
                }
                else
                {
                    // The recursive call returns either a T or null, so the nearest matching
                    // ancestor comes back unchanged.
                    parent = FindParent<T>(parent);
                    if (parent != null && parent is T)
                    {
                        return (T)parent;
                    }
                }
            }
            return null;
        }

    }
}
