// Stand-in for the Extended WPF Toolkit (Xceed) package, which no registry here serves. It holds
// only the WatermarkTextBox that AddDownTaskPage.xaml uses, a plain TextBox, under the toolkit's
// XAML namespace.
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]

namespace Xceed.Wpf.Toolkit
{
    public class WatermarkTextBox : TextBox
    {
    }
}
