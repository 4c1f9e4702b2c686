/*
 * Defines a WPF button that takes its default style from a style keyed to its own type. It also
 * holds three image properties for the normal, mouse-over and pressed states. The shown code only
 * stores these images, so any visual swapping between them has to come from that style or its
 * template.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace CustomControls
{
    public class CustomImageButton : Button
    {
        static CustomImageButton()
        {
            // Without this override the button would use the plain Button style, so a template
            // that reads the image properties would never be applied.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CustomImageButton),
               new FrameworkPropertyMetadata(typeof(CustomImageButton)));
        }

        /// <summary>
        /// The default value is null, so no image appears in any state until one is assigned.
        /// </summary>
        public static readonly DependencyProperty MouseOverImageProperty =
        DependencyProperty.Register("MouseOverImage", typeof(ImageSource),
        typeof(CustomImageButton), new UIPropertyMetadata(null));


        /// <summary>
        /// XAML and bindings set the dependency property directly and bypass this wrapper, so logic
        /// added to the accessors would not run for them.
        /// </summary>
        public ImageSource MouseOverImage
        {
            get { return (ImageSource)GetValue(MouseOverImageProperty); }
            set { SetValue(MouseOverImageProperty, value); }
        }

        public static readonly DependencyProperty MouseDownImageProperty =
        DependencyProperty.Register("MouseDownImage", typeof(ImageSource),
        typeof(CustomImageButton), new UIPropertyMetadata(null));


        public ImageSource MouseDownImage
        {
            get { return (ImageSource)GetValue(MouseDownImageProperty); }
            set { SetValue(MouseDownImageProperty, value); }
        }

        public static readonly DependencyProperty OriginalImageProperty =
        DependencyProperty.Register("OriginalImage", typeof(ImageSource),
        typeof(CustomImageButton), new UIPropertyMetadata(null));


        public ImageSource OriginalImage
        {
            get { return (ImageSource)GetValue(OriginalImageProperty); }
            set { SetValue(OriginalImageProperty, value); }
        }




    }


}
