/*
 * Wind display control with speed and direction dependency properties that share the
 * Properties_Changed callback; OnRender calls Draw after base rendering.
 */
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows;

using Component.Utils;
using Component;

namespace HostShare.GUI {
    public partial class WindIndicator : UserControl {
        /// <summary>
        /// Without a default value both properties start at 0, and a value set on them must be a
        /// float.
        /// </summary>
        public static readonly DependencyProperty WindSpdProperty = DependencyProperty.Register("WindSpd",
         typeof(float), typeof(WindIndicator), new UIPropertyMetadata(Properties_Changed));
        public static readonly DependencyProperty WindDirProperty = DependencyProperty.Register("WindDir",
           typeof(float), typeof(WindIndicator), new UIPropertyMetadata(Properties_Changed));

        public float WindSpd {
            get {
                return (float)GetValue(WindSpdProperty);
            }

            set {
                SetValue(WindSpdProperty, value);
            }
        }

        public float WindDir {
            get {
                return (float)GetValue(WindDirProperty);
            }

            set {
                SetValue(WindDirProperty, value);
            }
        }

        protected override void OnRender(DrawingContext context) {
            base.OnRender(context);
            Draw();
        }
    }
}
