/*
 * Shows the enabled holiday or special dates, sorted by date, and lets the user delete one or open
 * the calendar modal to add one. The constructor copies the chosen list from the shared
 * configuration into a working copy, fixes the protocol command and subscribes to
 * "CalendarShutDownCommand", so it reloads whenever the calendar modal saves a date. Tapping a row
 * runs saveJoursToCentrale. After confirmation, that method marks the entry disabled, rebuilds the
 * working list from the displayed rows and sends the whole list over BLE. The entry is removed
 * from the screen and the shared configuration only if the device does not NACK. cleanUp must be
 * called to end the subscription.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;

using m2000bt.Model;
using m2000bt.Model.Communication;
using m2000bt.Model.Constantes;
using m2000bt.Model.Data.ConfPlagesHoraires;
using m2000bt.Model.ObjetModifie;
using m2000bt.View.MasterDetailConfiguration.Pages.MenuCentrale.GestionPlagesHoraires;
using m2000bt.ViewModel._Base;

using Xamarin.Forms;

using static m2000bt.Model.Constantes.ProtocolZenvinix_Cst;

namespace m2000bt.ViewModel.MasterDetailConfiguration.Pages.MenuCentrale.GestionPlageHoraires
{
	public class GestionJoursVwMdl : BaseConfCentralVwMdl
	{
		/// <summary>
		/// Displayed rows: only enabled entries, ordered by date; row order is also the order
		/// written back into the working list on delete.
		/// </summary>
		private ObservableCollection<MyDateTimeItem> _listeJoursFeries;
		ConfJoursPeriodes _confjp;
		String _type;

		/// <summary>
		/// Chosen once in the constructor from _type; both the delete path here and the add path in
		/// CalendrierJoursVwMdl use the same command for a category.
		/// </summary>
		CMD_ZENVINIX _cmd;

		public ObservableCollection<MyDateTimeItem> ListeJoursFeries
		{
			get { return _listeJoursFeries; }
			set
			{
				_listeJoursFeries = value;
				RaisePropertyChanged("ListeJoursFeries");
			}
		}

		/// <summary>
		/// ///////////////////////////////////////// CONSTRUCTOR /////////////////////////////////////////
		/// </summary>
		public GestionJoursVwMdl(INavigation nav, String type)
		{
			_type = type;
			_navigation = nav;
			AddJourCommand = new Command(async () => await Addjour());

			_confjp = new ConfJoursPeriodes();

			if (_type == "Ferier")
			{
				_confjp.copyFrom(_currConfig._feriers);
				_cmd = CMD_ZENVINIX.SET_JOUR_FERIE;
			}
			else
			{
				_confjp.copyFrom(_currConfig._speciaux);
				_cmd = CMD_ZENVINIX.SET_JOUR_SPECIAL;
			}

			UpdateJoursCentral = new Command(async (object item) => await saveJoursToCentrale((MyDateTimeItem)item));

			RefreshData(_confjp._joursList);

			// The shared configuration was already updated by the sender, so the list is reloaded
			// from it rather than from any message payload.
			MessagingCenter.Subscribe<CalendrierJoursVwMdl>(this, "CalendarShutDownCommand", (sender) =>
			{
				if (_type == "Ferier")
				{
					_confjp.copyFrom(_currConfig._feriers);
				}
				else
				{
					_confjp.copyFrom(_currConfig._speciaux);
				}
				RefreshData(_confjp._joursList);

			});
		}


		// -----------------------------------------------------------------------
		// -----------------------------------------------------------------------
		// -----------------------------------------------------------------------
		public void cleanUp()
		{
			// The subscription stays registered until this runs, so the page must call it when it
			// goes away.
			MessagingCenter.Unsubscribe<CalendrierJoursVwMdl>(this, "CalendarShutDownCommand");
		}

		// -----------------------------------------------------------------------
		// ///////////////////////////////////////// REFRESH DATA ////////////////////////////////////////
		// -----------------------------------------------------------------------
		public void RefreshData(MList<ConfJour> list)
		{
			// Assigning null first raises a change with no list before the new collection is
			// raised.
			ListeJoursFeries = null;

			ObservableCollection<MyDateTimeItem> tempList = new ObservableCollection<MyDateTimeItem>();
			foreach (ConfJour element in list)
			{
				// Disabled entries are hidden; entries in the device list that were removed by an
				// earlier delete are kept disabled rather than dropped.
				if (element._enable)
				{
					tempList.Add(new MyDateTimeItem(element));
				}
			}

            // Ascending by full date, so 01/01/2024 comes before 25/12/2024, and years are
            // compared first.
            var sortableList = from item in tempList orderby item._dateItem._jour select item;

			ListeJoursFeries = new ObservableCollection<MyDateTimeItem>(sortableList);
		}


		// -----------------------------------------------------------------------
		// -----------------------------------------------------------------------
		// -----------------------------------------------------------------------
		public ICommand AddJourCommand { get; set; }
		public async Task Addjour()
		{
			if (!SimpleVwMdl.isCommandBusy)
			{
				SimpleVwMdl.isCommandBusy = true;
				try
				{ await _navigation.PushModalAsync(new CalendrierJoursVw(_type)); }
				catch (Exception ex) { }
				SimpleVwMdl.isCommandBusy = false;
			}
		}

		public void Handler_itemselected(object sender, SelectedItemChangedEventArgs e)
		{
			ListView lv = sender as ListView;

			// Clearing the selection below fires this handler again with a null item, so this
			// return stops that second call.
			if (e.SelectedItem == null)
				return;

			MyDateTimeItem item = e.SelectedItem as MyDateTimeItem;

			UpdateJoursCentral.Execute(item);

			// Resetting the selection lets the same row be tapped again later.
			lv.SelectedItem = null;
		}





		public Command UpdateJoursCentral
		{
			get;
			set;
		}

		public async Task saveJoursToCentrale(MyDateTimeItem dateItem)
		{
			if (!SimpleVwMdl.isCommandBusy)
			{
				SimpleVwMdl.isCommandBusy = true;

				if (dateItem._dateItem._enable)
				{

					SimpleVwMdl.isCommandBusy = true;

				}
				else
				{
					SimpleVwMdl.isCommandBusy = true;

				}
				try
				{
					// Nothing is changed or sent unless the user confirms.
					if (await Application.Current.MainPage.DisplayAlert(FicLangue.S_Avertissement, FicLangue.S_Question98, FicLangue.S_OUI, FicLangue.S_NON))
					{
						// The entry is disabled, not deleted, so it is still sent to the device,
						// but as an unused slot.
						dateItem._dateItem._enable = false;
						_confjp._joursList.Clear();
						for (Byte i = 0; i < ListeJoursFeries.Count; i++)
						{
							// The working list is rebuilt in display order from the rows,
							// including the one just disabled, so the serialized list matches what
							// the user sees.
							_confjp._joursList.ReplaceAt(i, ListeJoursFeries.ElementAt(i)._dateItem);
						}

						List<byte> bytes = _confjp.JoursToBytes();
						// Encapsulation data 
						List<byte> dataOutputEncap = new List<byte>();
						ProtocolZenvinix.EncapsulationZenvinix(_cmd, bytes, dataOutputEncap);
						List<byte> frameReponse = await _sessionBle.SendZenvinixDataOverBle(dataOutputEncap);
						// On NACK the entry is re-enabled and the row kept, so the screen and the
						// shared configuration stay as they were before the tap.
						if (frameReponse.ElementAt(0) == CMD_NACK)
						{
							dateItem._dateItem._enable = true;
							await Application.Current.MainPage.DisplayAlert(FicLangue.S_Erreur, FicLangue.S_Question97, "OK");
							
						}
                        else
                        {
                            // The row leaves the screen only after success, and the shared
                            // configuration is then overwritten with the list the device accepted.
                            ListeJoursFeries.Remove(dateItem);
                            if (_type == "Ferier")
                            {
                                _currConfig._feriers.copyFrom(_confjp);
                            }
                            else
                            {
                                _currConfig._speciaux.copyFrom(_confjp);
                            }
                        }
					}

					await Task.Delay(1);
				}
                catch (Exception ex)
                {
                    // Any failure during the send restores the entry in the same way as a NACK.
                    dateItem._dateItem._enable = true;
                    await Application.Current.MainPage.DisplayAlert(FicLangue.S_Erreur, FicLangue.S_Question97, "OK");
                }
                SimpleVwMdl.isCommandBusy = false;
			}
		}
	}
}
