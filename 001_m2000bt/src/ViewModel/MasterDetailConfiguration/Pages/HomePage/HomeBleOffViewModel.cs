/*
 * Holds the prompt asking the user to turn Bluetooth on. The constructor loads the localized text
 * once, and setting it raises a change notification so a bound label refreshes.
 */
using m2000bt.Model;
using m2000bt.ViewModel._Base;
using Xamarin.Forms;

namespace m2000bt.ViewModel.MasterDetailConfiguration.Pages.HomePage
{
    class HomeBleOffVwMdl : BaseMenuVwMdl
    {
        public string _messageActivBle { set; get; }
        public string MessageActivBle
        {
            set
            {
                _messageActivBle = value;
                RaisePropertyChanged("MessageActivBle");
            }
            get
            {
                return _messageActivBle;
            }
        }
        public HomeBleOffVwMdl() : base()
        {
            MessageActivBle = FicLangue.MessageActivationBle;
        }

    }
}
