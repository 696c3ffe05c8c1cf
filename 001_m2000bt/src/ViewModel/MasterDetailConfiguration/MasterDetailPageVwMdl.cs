using m2000bt.Model;
using m2000bt.Model.Data.MasterDetailConfiguration;
using static m2000bt.Model.FicLangue;
using m2000bt.Model.ObjetModifie;
using m2000bt.View.MasterDetailConfiguration;
using m2000bt.ViewModel._Base;
using System;
using System.Runtime.CompilerServices;
using m2000bt.Model.Interface;
using Xamarin.Forms;
using m2000bt.Model.Constantes;

namespace m2000bt.ViewModel.MasterDetailConfiguration
{
    /// <summary>
    /// ViewModel pour la gestion de la page Master Detail
    /// </summary>
    public class MasterDetailPageVwMdl : BaseMenuVwMdl
    {
        private MasterDetailPageVw _masterDetailPage;

        /// <summary>
        /// Constructeur utilise
        /// </summary>
        /// <param name="masterpage"></param>
        public MasterDetailPageVwMdl(MasterDetailPageVw masterpage)
        {
            // French is set before the file is read. The stored value must have at least four
            // characters, otherwise Substring throws. Only those first four characters are matched
            // against each LanguesOpt entry.
            _masterDetailPage = masterpage;
            _fichierLangue.LangueChoisie = Langues.FRANCAIS;//Par defaut, la langue est francaise
            var language = DependencyService.Get<InterfaceFichierManipulation>().readUserData("language.txt", false);
            var languechoosed = language.Substring(0,4);
            if (languechoosed == FicLangue.LanguesOpt[0].Substring(0, 4))//Dans la ListView, l'option est francaise
            {
                _fichierLangue.LangueChoisie = Langues.FRANCAIS;
            }
            else if (languechoosed == FicLangue.LanguesOpt[1].Substring(0, 4))//Dans la ListView, l'option est anglaise
            {
                _fichierLangue.LangueChoisie = Langues.ANGLAIS;
            }
            else if (languechoosed == FicLangue.LanguesOpt[2].Substring(0, 4))
            {
                _fichierLangue.LangueChoisie = Langues.ITALIEN;
            }
            else
                _fichierLangue.LangueChoisie = Langues.ANGLAIS;//Par defaut, la langue est anglaise
        }

        /// <summary>
        /// Any failure while returning home is swallowed.
        /// </summary>
        private void OnBleDisconnection(
            object sender,
            EventArgs ev)
        {
            try
            {
                MyAppNavigationPage.retourAccueil();
            }
            catch (Exception) { }
        }
        
        /// <summary>
        /// Fonction appelee au tap d'un item du menu
        /// </summary>
        public void Handle_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            ((ListView)sender).SelectedItem = null;
        }

        /// <summary>
        /// Fonction appelle a la selection d'un item du menu
        /// </summary>
        public async void Handle_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var item = e.SelectedItem as MyMenuItem;

            if (item == null)
                return;

            // Menu navigation is refused while a command runs. If the device is disconnected, the
            // busy flag is cleared so the next selection goes through.
            if (SimpleVwMdl.isCommandBusy == true)
            {
                if (_sessionBle._isDeviceConnected == false)
                {
                    SimpleVwMdl.isCommandBusy = false;
                    await Application.Current.MainPage.DisplayAlert(S_Avertissement, S_Question18, S_OK);
                }
                else
                    await Application.Current.MainPage.DisplayAlert(S_Avertissement, S_Question87, "OK");
                return;
            }

            // With an active session, both home and logout only return home. Without one, a detail
            // page is built below.
            if (item._title == AccueilTitre || item._title == DeconnexionString)
            {
                if (_sessionUser._isSessionActive == true)
                {
                    MyAppNavigationPage.retourAccueil();
                    return;
                }
            }

            try
            {
                //Affichage du detail
                MessagingCenter.Send<object, bool>(this, "MasterDetailPageCall", true);
                // The target type needs a public parameterless constructor. Failures are
                // swallowed, and the menu is still deselected and hidden below.
                var page = (Page)Activator.CreateInstance(item._targetType);

                _masterDetailPage.Detail = new MyAppNavigationPage(page) { BarBackgroundColor = Color.FromHex("#204474") };
            }
            catch (Exception) { }
            //desactivation apres le traitement de la selection
            ((ListView)sender).SelectedItem = null;
            //Deselection de l'affichage du menu gauche
            _masterPage.IsPresented = false;
        }
    }
}
