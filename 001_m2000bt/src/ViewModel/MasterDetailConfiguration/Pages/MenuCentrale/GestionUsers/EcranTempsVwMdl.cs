/*
 * Backs a waiting screen shown during a BLE exchange with the central. It shows a fixed waiting
 * text and closes itself by popping the navigation stack, either through its cancel command or
 * when any sender posts FormCentralWaitScreen. ProgressTextSave broadcasts a progress value under
 * "progresstext", and cleanUp removes the subscription so a closed screen stops popping pages.
 */
using System;
using System.Windows.Input;
using System.Threading.Tasks;
using Xamarin.Forms;
using Plugin.BLE.Abstractions.Exceptions;
using m2000bt.Model.Communication;
using m2000bt.Model;
using m2000bt.Model.Data;
using m2000bt.ViewModel._Base;

namespace m2000bt.ViewModel.MasterDetailConfiguration.Pages.MenuCentrale.GestionUsers
{
    public class EcranTempsVwMdl : BaseConfCentralVwMdl
    {
        public bool FlagUserOnlyList = false;

        public UserInfo _utilisateurFormulaire = new UserInfo();

        public string _countValue = null;
        public string CountValue
        {
            get => _countValue;
            set
            {
                _countValue = value;
                RaisePropertyChanged("CountValue");                 // Update bindings, no broadcast
            }
        }
        public void Handle_selectedItem(object sender, SelectedItemChangedEventArgs arg)
        {
            var listView = (ListView)sender;
            var previousItem = listView.SelectedItem;
            var item = arg.SelectedItem;
        }
        /// <summary>
        /// Wraps the value in a ProgressValueText and sends it with that object itself as the
        /// sender.
        /// </summary>
        public void ProgressTextSave(UInt32 tempo)
        {
            Model.ObjetModifie.ProgressValueText progressValueText = new Model.ObjetModifie.ProgressValueText();
            progressValueText.setValue(tempo);
            MessagingCenter.Send(progressValueText, "progresstext");
        }
        public EcranTempsVwMdl(INavigation nav)
        {
            _navigation = nav;
            CountValue = FicLangue.S_Question57 + "!";
            CancelCommand = new Command(async () => await CancelCommandT());
            // Any sender closes this screen this way, as the add-user page does after reading an
            // ID.
            MessagingCenter.Subscribe<Object>(this, "FormCentralWaitScreen", (sender) => CancelCommandT());
        }
        public void cleanUp()
        {
            MessagingCenter.Unsubscribe<Object>(this, "FormCentralWaitScreen");
        }

        public ICommand CancelCommand { private set; get; }
        /// <summary>
        /// Used by both the command and the message handler; exceptions from PopAsync are
        /// swallowed, so neither caller sees a failure.
        /// </summary>
        public async Task CancelCommandT()
        {
            try
            {
                // Si la pile n'est pas vide, utiliser PopAsync() pour retourner en arrière
                if (_navigation.NavigationStack.Count > 0)
                    await _navigation.PopAsync();
            }
            catch (Exception ex) { }
        }
    }
}
