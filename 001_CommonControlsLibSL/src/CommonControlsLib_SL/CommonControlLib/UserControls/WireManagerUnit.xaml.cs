using System.Windows.Controls;

namespace CommonControlLib.UserControls
{
    /// <summary>
    /// WireManagerUnit Control
    /// </summary>
    public partial class WireManagerUnit : UserControl
    {
        /// <summary>
        /// Ctor
        /// </summary>
        public WireManagerUnit()
        {
            // Loads the XAML and wires named elements; it must run before any of them is used.
            InitializeComponent();
        }
    }
}
