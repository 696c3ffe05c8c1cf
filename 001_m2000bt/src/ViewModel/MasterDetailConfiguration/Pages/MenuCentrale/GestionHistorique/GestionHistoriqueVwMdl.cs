/*
 * Reads the central unit's event history over BLE in batches for a start date and a number of
 * days, shows it grouped by day, and exports it as a text file. The read requests batch after
 * batch until the unit flags the last one. It decodes each event into a list that accumulates
 * across batches and prepends a semicolon-separated line to loghistorique. After each batch
 * RefreshData regroups the view and raises listViewHeightChanged. Export writes loghistorique only
 * after a read has returned events.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using m2000bt.Model;
using m2000bt.Model.Data;
using m2000bt.Model.Interface;
using m2000bt.View.MasterDetailConfiguration.Pages;
using m2000bt.ViewModel._Base;
using Xamarin.Forms;
using m2000bt.Model.Constantes;
using System.Threading.Tasks;
using m2000bt.Model.Data.ConfigurationCentrale;
using m2000bt.Model.Communication;

namespace m2000bt.ViewModel.MasterDetailConfiguration.Pages.MenuCentrale.GestionHistorique
{
    public class GestionHistoriqueVwMdl : BaseConfCentralVwMdl
    {
        //Event listView height change
        public EventHandler listViewHeightChanged { get; set; }

        // ListView collection of events tracked
        public ObservableCollection<EvenementRadio> _listEvenement;
        private ObservableCollection<Grouping<string, EvenementRadio>> _listHistoriqueGrouped { get; set; }
        public ObservableCollection<Grouping<string, EvenementRadio>> ListHistoriqueGrouped
        {
            get
            {
                return _listHistoriqueGrouped;
            }
            set
            {
                _listHistoriqueGrouped = value;
                RaisePropertyChanged("ListHistoriqueGrouped");
            }
        }

        private UInt16 _nbJourToView { get; set; }
        /// <summary>
        /// Clamps the day count: 0 becomes 1, values above 2000 fall back to 30, and values from 1
        /// to 2000 are kept, so 5000 is stored as 30. The change is raised even when nothing
        /// changes, so the view shows the stored value.
        /// </summary>
        public UInt16 NbJourToView
        {
            get
            {
                return _nbJourToView;
            }
            set
            {
                if (value != _nbJourToView)
                {
                    if (value < 1)
                    {
                        _nbJourToView = 1;
                    }
                    else if (value > 2000)
                    {
                        _nbJourToView = 30;
                    }
                    else
                    {
                        _nbJourToView = value;
                    }
                }
                RaisePropertyChanged("NbJourToView");
            }
        }

        private DateTime _dateDebut { get; set; }
        /// <summary>
        /// Future dates are ignored, but the change is still raised, so a picker set ahead of now
        /// snaps back to the previous start date.
        /// </summary>
        public DateTime DateDebut
        {
            get
            {
                return _dateDebut;
            }
            set
            {
                if (value != _dateDebut)
                {
                    if (value > DateTime.Now)
                    {

                    }
                    else
                    {
                        _dateDebut = value;
                    }
                }
                RaisePropertyChanged("DateDebut");
            }
        }
        /// <summary>
        /// Text of the export, built by the last read, with the event lines in reverse of the order
        /// they were received and a header line on top.
        /// </summary>
        public string loghistorique = "";
        //Constructor
        public GestionHistoriqueVwMdl(INavigation nav)
        {
            this._navigation = nav;
            NbJourToView = 1;

            DateDebut = DateTime.Now;

            LectureEventCommand = new Xamarin.Forms.Command(async () => await LectureEventFromCentral());
            ExportEventsCommand = new Xamarin.Forms.Command(async () => await ExportEventFromCentral());

        }

        private bool _isValidHistButtonEnabled { get; set; }
        public bool IsValidHistButtonEnabled
        {
            get { return _isValidHistButtonEnabled; }
            set
            {
                if (_isValidHistButtonEnabled != value)
                {
                    _isValidHistButtonEnabled = value;
                    RaisePropertyChanged("IsValidHistButtonEnabled");
                }
            }
        }

        public ICommand LectureEventCommand { get; }

        /// <summary>
        /// Each pass sends a request built from DateDebut, NbJourToView and the batch index taken
        /// from the previous reply, starting at 0. A NACK, an unreadable reply or the last-batch
        /// flag ends the loop.
        /// </summary>
        public async Task LectureEventFromCentral()
        {
            if (!SimpleVwMdl.isCommandBusy)
            {
                SimpleVwMdl.isCommandBusy = true;

                ObservableCollection<EvenementRadio> listevents = new ObservableCollection<EvenementRadio>();
                UInt16 nbEventsTot = 0;
                UInt16 index = 0;
                bool flagDernierLot = false;
                UInt16 indexLot = 0;
                loghistorique = "";
                UInt16 numeroDevents = 0;
                while (!flagDernierLot)
                {
                    try
                    {
                        List<byte> dataToSend = ProtocolZenvinix.getEvenements(DateDebut, NbJourToView, indexLot);
                        List<byte> dataReceived = await _sessionBle.SendZenvinixDataOverBle(dataToSend);
                        if (dataReceived.ElementAt(0) == ProtocolZenvinix_Cst.CMD_NACK)
                        {
                            await Application.Current.MainPage.DisplayAlert(FicLangue.S_Erreur, FicLangue.S_Question26, "OK");
                            flagDernierLot = true;
                            continue;
                        }

                        // A reply holds a header byte, the last-batch flag at byte 1, a one-byte
                        // event count at byte 2 (so at most 255 events per batch) and the next
                        // batch index at bytes 3 and 4. The events start at byte 5.
                        int offset = 1 + 2 + 1 + 1; // En tete + Dernier lot + Nombre d'events + Index du lot suivant (2 octets)
                        nbEventsTot = dataReceived.ElementAt(2);

                        if (dataReceived.ElementAt(1) == 1)
                        {
                            flagDernierLot = true;
                        }
                        else
                        {
                            UInt16 indexLotHaut = dataReceived.ElementAt(3);
                            UInt16 indexLotBas = dataReceived.ElementAt(4);
                            // The next index is big-endian: a high byte of 0x01 and a low byte of
                            // 0x2C give 300.
                            indexLot = (UInt16)((indexLotHaut << 8) + indexLotBas);
                        }

                        if (nbEventsTot == 0)
                        {
                            await Application.Current.MainPage.DisplayAlert(FicLangue.S_Erreur, FicLangue.S_Question27, "OK");
                        }
                        else
                        {
                            IsValidHistButtonEnabled = true;
                        }

                        for (index = 0; index < nbEventsTot; index++)
                        {
                            EvenementRadio tmpEvent = new EvenementRadio();

                            // Each event is 12 bytes; event 2 occupies bytes 29 to 40.
                            tmpEvent.FromBytes(dataReceived.GetRange(index * 12 + offset, 12));

                            listevents.Add(tmpEvent);

                            string numeroall;
                            // 255 marks an event with no relay and leaves that field empty. Other
                            // relay numbers are shown counting from 1, so relay 0 is written as
                            // "1".
                            if (tmpEvent._numeroRelais == 255)
                            {
                                numeroall = "";
                            }
                            else
                            {
                                numeroall = (tmpEvent._numeroRelais + 1).ToString();
                            }
                            string tmpStr = tmpEvent._date.ToString() + ";" +
                                            tmpEvent._numeroIdStr + ";" +
                                            tmpEvent._canalLecteurStr + ";" +
                                            numeroall + ";" +
                                            FicLangue.S_EvenementsMessage[Convert.ToByte(tmpEvent._type)] + "\r\n";

                            // Prepending puts the last event received on the first line of the
                            // export.
                            loghistorique = tmpStr + loghistorique;
                            numeroDevents += 1;
                        }

                        // Rebuilds the view after every batch from all the events read so far.
                        RefreshData(listevents);
                    }
                    catch (Exception)
                    {
                        // Any failure, such as a reply too short for the indexes read above, stops
                        // the loop.
                        flagDernierLot = true;
                    }
                }
                loghistorique = FicLangue.S_Question84 + loghistorique;
                SimpleVwMdl.isCommandBusy = false;
            }
        }

        public ICommand ExportEventsCommand { get; }
        public async Task ExportEventFromCentral()
        {
            if (!SimpleVwMdl.isCommandBusy)
            {
                SimpleVwMdl.isCommandBusy = true;
                // Nom de fichier formaté ex: HISTO_<nom>_2018_12_12 14_33_00.txt
                string nom_fichier_str = "HISTO_" + _currConfig._generale._nom + "_" + DateTime.Now.ToString("yyyy_MM_dd HH_mm_ss") + ".txt";

                // Asks for confirmation and shows the file name, built from the configuration's
                // name and the current time as in the example above.
                var TaskResult = Application.Current.MainPage.DisplayAlert(FicLangue.S_Avertissement,
                FicLangue.S_Question00 + FicLangue.S_Question76 + "\n" + nom_fichier_str + " ?", FicLangue.S_OUI, FicLangue.S_NON);

                await TaskResult;

                if (TaskResult.Result)
                {
                    // Nothing is written unless a read has returned at least one event, even if
                    // the user agreed.
                    if (IsValidHistButtonEnabled)
                    {
                        DependencyService.Get<InterfaceFichierManipulation>().saveUserData(loghistorique, nom_fichier_str, true);
                    }

                }

                SimpleVwMdl.isCommandBusy = false;
            }
            await Task.Delay(1);
        }

        // Command for refreshing the data
        public ICommand RefreshDataCommand { get; }
        // Refresh the grouped list of events
        public void RefreshData(ObservableCollection<EvenementRadio> list)
        {
            this.ListHistoriqueGrouped = null;
            // Newest events come first. GroupBy keeps that order, so both the days and the events
            // within each day run newest first.
            var GroupedItems = from item in list.OrderByDescending(item => item._date) // Descending order (more rescent first)
                               group item by item.getDayDate() into itemGroup        // Group by the day
                               select new Grouping<string, EvenementRadio>(              // All Grouping instances add to the collection
                                   itemGroup.Key,
                                   itemGroup);
            this.ListHistoriqueGrouped = new ObservableCollection<Grouping<string, EvenementRadio>>(GroupedItems); // Add all Grouping instances
            listViewHeightChanged.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// One section keyed by the day text. Items are added through Items, so building it raises
        /// no per-item notifications.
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
