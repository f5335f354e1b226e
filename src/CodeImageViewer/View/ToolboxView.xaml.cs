/*
 * WPF user control whose only behavior is building its XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;

namespace CodeImageViewer.View
{
    /// <summary>
    /// ToolboxView.xaml の相互作用ロジック
    /// </summary>
    public partial class ToolboxView : UserControl
    {
        public ToolboxView()
        {
            // Without this call, the XAML elements are never created.
            InitializeComponent();
        }
    }
}
