/*
 * Flight-instrument control whose displayed values are dependency properties. They cover roll,
 * pitch, yaw, speed and altitude, each paired with a Nav-prefixed value, plus GPS speed, final
 * altitude, EKF and vibration flags and a theme. Every property registers the same
 * Properties_Changed callback, so each change reaches one handler, whether it comes from a
 * binding, a style or a wrapper setter. OnRender calls Draw after base rendering, which ties
 * drawing to the WPF render pass.
 */
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows;
using Component.Utils;
using HostShare.Map;
using HostShare.Views;

namespace HostShare.GUI {
    public partial class Instrument : UserControl {
        /// <summary>
        /// No default value is given, so each float property starts at 0, each bool at false and
        /// Theme at StyleType.Type1. The property type is fixed at registration: SetValue with a
        /// double or int instead of a float throws, and the typed wrappers below avoid that.
        /// </summary>
        public static readonly DependencyProperty RollProperty = DependencyProperty.Register("Roll",
            typeof(float), typeof(Instrument), new PropertyMetadata(Properties_Changed));
        /// <summary>
        /// Nav-prefixed properties hold values separate from their plain counterparts; nothing here
        /// links Roll to NavRoll.
        /// </summary>
        public static readonly DependencyProperty NavRollProperty = DependencyProperty.Register("NavRoll",
            typeof(float), typeof(Instrument), new PropertyMetadata(Properties_Changed));
        public static readonly DependencyProperty PitchProperty = DependencyProperty.Register("Pitch",
            typeof(float), typeof(Instrument), new PropertyMetadata(Properties_Changed));
        public static readonly DependencyProperty NavPitchProperty = DependencyProperty.Register("NavPitch",
            typeof(float), typeof(Instrument), new PropertyMetadata(Properties_Changed));
        // Azimuth
        public static readonly DependencyProperty YawProperty = DependencyProperty.Register("Yaw",
            typeof(float), typeof(Instrument), new PropertyMetadata(Properties_Changed));
        public static readonly DependencyProperty NavYawProperty = DependencyProperty.Register("NavYaw",
            typeof(float), typeof(Instrument), new PropertyMetadata(Properties_Changed));
        // Airspeed
        public static readonly DependencyProperty SpeedProperty = DependencyProperty.Register("Speed",
            typeof(float), typeof(Instrument), new PropertyMetadata(Properties_Changed));
        // Expected airspeed
        public static readonly DependencyProperty NavSpdProperty = DependencyProperty.Register("NavSpd",
            typeof(float), typeof(Instrument), new PropertyMetadata(Properties_Changed));
        // GPS speed
        public static readonly DependencyProperty GPSSpdProperty = DependencyProperty.Register("GPSSpd",
            typeof(float), typeof(Instrument), new PropertyMetadata(Properties_Changed));
        // Raw altitude
        public static readonly DependencyProperty AltProperty = DependencyProperty.Register("Alt",
            typeof(float), typeof(Instrument), new PropertyMetadata(Properties_Changed));
        // Expected altitude
        public static readonly DependencyProperty NavAltProperty = DependencyProperty.Register("NavAlt",
            typeof(float), typeof(Instrument), new PropertyMetadata(Properties_Changed));
        // Final expected altitude
        public static readonly DependencyProperty FinalNavAltProperty =
            DependencyProperty.Register("FinalNavAlt", typeof(float), typeof(Instrument),
            new PropertyMetadata(Properties_Changed));
        // Whether has EKF
        public static readonly DependencyProperty HasEKFProperty = DependencyProperty.Register("HasEKF",
            typeof(bool), typeof(Instrument), new PropertyMetadata(Properties_Changed));
        // Whether has vibration
        public static readonly DependencyProperty HasVibeProperty = DependencyProperty.Register("HasVibe",
            typeof(bool), typeof(Instrument), new PropertyMetadata(Properties_Changed));
        // Theme
        public static readonly DependencyProperty ThemeProperty = DependencyProperty.Register("Theme",
            typeof(StyleType), typeof(Instrument), new PropertyMetadata(Properties_Changed));
        /// <summary>
        /// Bindings and styles call SetValue directly and skip these wrappers, so logic added to a
        /// setter would not run for them; per-change work belongs in the shared callback.
        /// </summary>
        public float Roll {
            get {
                return (float)GetValue(RollProperty);
            }

            set {
                SetValue(RollProperty, value);
            }
        }

        public float NavRoll {
            get {
                return (float)GetValue(NavRollProperty);
            }

            set {
                SetValue(NavRollProperty, value);
            }
        }

        public float Pitch {
            get {
                return (float)GetValue(PitchProperty);
            }

            set {
                SetValue(PitchProperty, value);
            }
        }

        public float NavPitch {
            get {
                return (float)GetValue(NavPitchProperty);
            }

            set {
                SetValue(NavPitchProperty, value);
            }
        }

        public float Yaw {
            get {
                return (float)GetValue(YawProperty);
            }

            set {
                SetValue(YawProperty, value);
            }
        }

        public float NavYaw {
            get {
                return (float)GetValue(NavYawProperty);
            }

            set {
                SetValue(NavYawProperty, value);
            }
        }

        public float Speed {
            get {
                return (float)GetValue(SpeedProperty);
            }

            set {
                SetValue(SpeedProperty, value);
            }
        }

        public float NavSpd {
            get {
                return (float)GetValue(NavSpdProperty);
            }

            set {
                SetValue(NavSpdProperty, value);
            }
        }

        public float GPSSpd {
            get {
                return (float)GetValue(GPSSpdProperty);
            }

            set {
                SetValue(GPSSpdProperty, value);
            }
        }

        public float Alt {
            get {
                return (float)GetValue(AltProperty);
            }

            set {
                SetValue(AltProperty, value);
            }
        }

        public float NavAlt {
            get {
                return (float)GetValue(NavAltProperty);
            }

            set {
                SetValue(NavAltProperty, value);
            }
        }

        public float FinalNavAlt {
            get {
                return (float)GetValue(FinalNavAltProperty);
            }

            set {
                SetValue(FinalNavAltProperty, value);
            }
        }

        /// <summary>
        /// The bool wrappers unbox the result of GetValue, and the default of false keeps the cast
        /// valid before any value is set.
        /// </summary>
        public bool HasEKF {
            get {
                return (bool)GetValue(HasEKFProperty);
            }

            set {
                SetValue(HasEKFProperty, value);
            }
        }

        public bool HasVibe {
            get {
                return (bool)GetValue(HasVibeProperty);
            }

            set {
                SetValue(HasVibeProperty, value);
            }
        }

        /// <summary>
        /// Theme takes values of the nested StyleType enum, so code outside this class refers to
        /// Instrument.StyleType.
        /// </summary>
        public StyleType Theme {
            get {
                return (StyleType)GetValue(ThemeProperty);
            }

            set {
                SetValue(ThemeProperty, value);
            }
        }

        /// <summary>
        /// WPF calls OnRender again only after the visual is invalidated, so Draw repeats only
        /// then. The DrawingContext is not passed to Draw.
        /// </summary>
        protected override void OnRender(DrawingContext context) {
            base.OnRender(context);
            Draw();
        }

        /// <summary>
        /// Theme choices; Type1 is the value Theme holds before it is set.
        /// </summary>
        public enum StyleType {
            Type1,
            Type2,
            Type3
        }
    }
}
