using System.Windows;

namespace OpenSoulSetup {
    /// <summary>
    /// Modal message with OK and Cancel buttons.
    /// </summary>
    public partial class SetupAlertWindow : Window {
        public SetupAlertWindow() {
            InitializeComponent();
        }

        /// <summary>
        /// Shows the message modal over the owner. OK gives Ok; Cancel or closing gives Cancel.
        /// </summary>
        public static SetupAlertResult Show(Window owner, string title, string message) {
            var window = new SetupAlertWindow { Owner = owner, Title = title };
            window.MessageText.Text = message;
            return window.ShowDialog() == true ? SetupAlertResult.Ok : SetupAlertResult.Cancel;
        }

        private void OnOkClick(object sender, RoutedEventArgs e) {
            DialogResult = true;
        }
    }
}
