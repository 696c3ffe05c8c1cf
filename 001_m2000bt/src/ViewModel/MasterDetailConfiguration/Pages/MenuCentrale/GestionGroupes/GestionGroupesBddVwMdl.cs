/*
 * Shows the central unit's groups as a list sectioned by identifier type, and opens the group form
 * to edit an existing group or create a new one. Both paths push the same form page and only then
 * publish the group under "FormConfigGroupesInitCMD", so the form receives its data after the push
 * completes. When the form reports that it has shut down, the list is rebuilt from the current
 * configuration until cleanUp drops that subscription.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using System.Threading.Tasks;
using m2000bt.ViewModel._Base;
using Xamarin.Forms;
using m2000bt.View.MasterDetailConfiguration.Pages;
using m2000bt.View.MasterDetailConfiguration.Pages.MenuCentrale.GestionGroupes;
using m2000bt.Model.Constantes;
using m2000bt.Model.Data.ConfigurationCentrale;
using m2000bt.Model;

namespace m2000bt.ViewModel.MasterDetailConfiguration.Pages.MenuCentrale.GestionGroupes
{
    public class GestionGroupesBddVwMdl : BaseConfCentralVwMdl
    {
        // ListView data list collection 
        
        private ObservableCollection<Grouping<ConfGroup_Cst.E_TypeIdentifiant, ConfGroup>> _listGroupesCentraleGrouped { get; set; }
        public ObservableCollection<Grouping<ConfGroup_Cst.E_TypeIdentifiant, ConfGroup>> ListGroupesCentraleGrouped
        {
            get
            {
                return _listGroupesCentraleGrouped;
            }
            set
            {
                _listGroupesCentraleGrouped = value;
                RaisePropertyChanged("ListGroupesCentraleGrouped");
            }
        }


        public ICommand ManageGroupCommand { get; private set; }
        /// <summary>
        /// Pushes the form page first and sends the tapped group only after the push has finished.
        /// Any exception from the push is caught, and then nothing is sent.
        /// </summary>
        public async Task ManageGroup(object group)
        {
            try
            {
                Task taskpush = _navigation.PushAsync(new ManageGroupVw("Modification"));
                await taskpush;

                if (taskpush.IsCompleted == true)
                {
                    MessagingCenter.Send<object, ConfGroup>(this, "FormConfigGroupesInitCMD", (group as ConfGroup));
                }
            }
            catch (Exception)
            {

            }
        }

        //Constructor
        public GestionGroupesBddVwMdl(INavigation nav)
        {

            _navigation = nav;
            
            ManageGroupCommand = new Xamarin.Forms.Command(async (arg) => await ManageGroup(arg));
            CreateGroupCommand = new Xamarin.Forms.Command(async () => await createNewGroup());

            // Fills the list from the groups already held in the configuration inherited from the
            // base view model.
            RefreshData(new ObservableCollection<ConfGroup>(_currConfig._groups._confGroups));

            // Rebuilds the list whenever the group form closes, so groups it added or changed
            // appear.
            MessagingCenter.Subscribe<ManageGroupVwMdl>(this, "ManageGroupShutDownCommand", (sender) => {
                RefreshData(new ObservableCollection<ConfGroup>(_currConfig._groups._confGroups));
                
            });
        }

        public void cleanUp()
        {

            MessagingCenter.Unsubscribe<ManageGroupVwMdl>(this, "ManageGroupShutDownCommand");
        }

        public void Handler_itemselected(object sender, Xamarin.Forms.SelectedItemChangedEventArgs e)
        {
            var listView = sender as ListView;

            // Clearing the selection below raises this event again with a null item, which ends
            // here.
            if (e.SelectedItem == null)
            {
                return;
            }

            ManageGroupCommand.Execute(e.SelectedItem);
            listView.SelectedItem = null;
        }

        public ICommand CreateGroupCommand { get; private set; }
        public async Task createNewGroup()
        {
            // The shared busy flag stops a second tap from starting another creation while this
            // one is still running.
            if (!SimpleVwMdl.isCommandBusy)
            {
                SimpleVwMdl.isCommandBusy = true;

                // Creation is refused with an alert once the count reaches NB_MAX_GROUP.
                if (_currConfig._groups._confGroups.Count < ConfGroup_Cst.NB_MAX_GROUP)
                {

                    ConfGroup newGroup = new ConfGroup();

                    // The memory number and the name both come from the current count: with 3
                    // groups the new one is number 3, named "GRP 3". Here it is only handed to the
                    // form; it is not added to the configuration.
                    newGroup.setNumGroupMemoire((UInt16)_currConfig._groups._confGroups.Count);
                    newGroup._nom = "GRP " + _currConfig._groups._confGroups.Count;

                    try
                    {
                        Task taskpush = _navigation.PushAsync(new ManageGroupVw("Creation"));
                        await taskpush;

                        if (taskpush.IsCompleted == true)
                        {
                            MessagingCenter.Send<object, ConfGroup>(this, "FormConfigGroupesInitCMD", newGroup);
                        }
                    }
                    catch (Exception)
                    {

                    }
                }
                else
                {

                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(m2000bt.Model.FicLangue.S_Avertissement, m2000bt.Model.FicLangue.S_Groupe + " > " + ConfGroup_Cst.NB_MAX_GROUP, "OK");

                }
                SimpleVwMdl.isCommandBusy = false;
            }
        }

        /// <summary>
        /// Sorts by name descending before grouping. GroupBy keeps that order inside each section
        /// and orders sections by their first member, so "GRP 2" comes before "GRP 10". Setting
        /// null first makes the view drop the old sections.
        /// </summary>
        public async Task RefreshData(ObservableCollection<ConfGroup> list)
        {
            this.ListGroupesCentraleGrouped = null;

            var GroupedItems = from item in (from item in list orderby item._nom descending select item)
                               group item by item._typeIdentifiant into itemGroup
                               select new Grouping<ConfGroup_Cst.E_TypeIdentifiant, ConfGroup>(
                                   itemGroup.Key,
                                   itemGroup);

            this.ListGroupesCentraleGrouped = new ObservableCollection<Grouping<ConfGroup_Cst.E_TypeIdentifiant, ConfGroup>>(GroupedItems);
            await Task.Delay(1);
        }

        /// <summary>
        /// One ListView section whose key is its header. Items go straight into Items, so no change
        /// notification fires while it is built.
        /// </summary>
        public class Grouping<K, T> : ObservableCollection<T> // 
        {
            public K Key { get; private set; }
            public Grouping(K key, IEnumerable<T> items)
            {
                Key = key;
                foreach (var item in items)
                    this.Items.Add(item);
            }
        }
    }
}
