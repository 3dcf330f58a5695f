/*
 * User control exposing two bindable dependency properties, a cancel command and a content
 * element, for its XAML to use. Both default to null.
 */
using System.Windows;
using System.Windows.Controls;
using taldario.Obsidian;

namespace taldario.PDFCreator.Setup.GUI.Views.UserControls
{
    public partial class OverlayCloseButtonControl : UserControl
    {
        public OverlayCloseButtonControl()
        {
            InitializeComponent();
        }

        //Dependency Properties
        public static readonly DependencyProperty CancelCommandProperty = DependencyProperty.Register(
            "CancelCommand", typeof(DelegateCommand), typeof(OverlayCloseButtonControl),
            new PropertyMetadata(null));

        /// <summary>
        /// The wrapper only forwards to GetValue and SetValue. Bindings and styles write the
        /// dependency property directly, so any logic added here would be skipped for them.
        /// </summary>
        public DelegateCommand CancelCommand
        {
            get => (DelegateCommand)GetValue(CancelCommandProperty);
            set => SetValue(CancelCommandProperty, value);
        }

        public static readonly DependencyProperty ControlContentProperty = DependencyProperty.Register(
            "ControlContent", typeof(FrameworkElement), typeof(OverlayCloseButtonControl),
            new PropertyMetadata(null));

        public FrameworkElement ControlContent
        {
            get => (FrameworkElement)GetValue(ControlContentProperty);
            set => SetValue(ControlContentProperty, value);
        }
    }
}
