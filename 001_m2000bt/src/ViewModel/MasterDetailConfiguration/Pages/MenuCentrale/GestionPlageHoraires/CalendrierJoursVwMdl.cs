/*
 * Lets the user add one date to the holiday list ("Ferier") or the special-day list (any other
 * type) and pushes the updated list to the central unit over BLE. The constructor copies the
 * chosen list from the shared configuration into a working copy and builds the add command with
 * the matching protocol command. AjoutJour checks for duplicates and the size limit, appends the
 * date, serializes the whole list and sends it. The shared configuration is updated only after the
 * device answers without NACK, and a "CalendarShutDownCommand" message then tells the list page to
 * reload before this modal closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;

using m2000bt.Model;
using m2000bt.Model.Communication;
using m2000bt.Model.Constantes;
using m2000bt.Model.Data.ConfPlagesHoraires;
using m2000bt.Model.Interface;
using m2000bt.Model.ObjetModifie;
using m2000bt.View.MasterDetailConfiguration.Pages.MenuCentrale.GestionPlagesHoraires;
using m2000bt.ViewModel._Base;

using Xamarin.Forms;

using static m2000bt.Model.Constantes.ProtocolZenvinix_Cst;

namespace m2000bt.ViewModel.MasterDetailConfiguration.Pages.MenuCentrale.GestionPlageHoraires
{
	public class CalendrierJoursVwMdl : BaseConfCentralVwMdl
	{
		String _type;
		/// <summary>
		/// Working copy of the list: failed additions are rolled back here, so the shared
		/// configuration never holds a date the device refused.
		/// </summary>
		ConfJoursPeriodes _confjp;
		DateTime _dateJour
		{
			get;
			set;
		}
		public DateTime DateJour
		{
			get { return _dateJour; }
			set
			{
				_dateJour = value;
				RaisePropertyChanged("DateJour");
			}
		}

		bool _isPermanent
		{
			get;
			set;
		}
		public bool IsPermanent
		{
			get { return _isPermanent; }
			set
			{
				_isPermanent = value;
				RaisePropertyChanged("IsPermanent");
			}
		}


		public CalendrierJoursVwMdl(INavigation nav, String type)
		{

			_type = type;
            _navigation = nav;

			_confjp = new ConfJoursPeriodes();

			if (_type == "Ferier")
			{
				_confjp.copyFrom(_currConfig._feriers);
				AjoutJourCommand = new Command(async () => await AjoutJour(CMD_ZENVINIX.SET_JOUR_FERIE));
			}
			else
			{
				_confjp.copyFrom(_currConfig._speciaux);
				AjoutJourCommand = new Command(async () => await AjoutJour(CMD_ZENVINIX.SET_JOUR_SPECIAL));

			}
			CancelCommand = new Command(async () => await cancel());


		}

		public ICommand CancelCommand { get; set; }
		public async Task cancel()
		{
			await _navigation.PopModalAsync();
		}




		public ICommand AjoutJourCommand { get; set; }
		public async Task AjoutJour(CMD_ZENVINIX cmd)
		{
			// Shared busy flag that blocks re-entry from double taps; every path below must reset
			// it.
			if (!SimpleVwMdl.isCommandBusy)
			{
				SimpleVwMdl.isCommandBusy = true;
				Byte index = 0;

				Boolean isFound = false;
				// Only enabled entries count toward the limit; disabled slots stay in the list but
				// are not counted.
				foreach (ConfJour element in _confjp._joursList)
				{
					if (element._enable)
					{
						index++;
					}
					// A date is a duplicate if it matches exactly, or if day and month match and
					// either the existing or the new entry is permanent. For example, an existing
					// permanent 25/12/2020 blocks a non-permanent 25/12/2023.
					if (element._enable && ((element._jour == DateJour) || ((element._jour.Day == DateJour.Day) && (element._jour.Month == DateJour.Month) && (element._permanent || IsPermanent)))) { isFound = true; }
				}
				// With a maximum of N, N enabled entries already reject the new date.
				if (index < PlgHoraire_Cst.NB_MAX_JOURS_FERIER_SPECIAUX)
				{
					if (!isFound)
					{
						ConfJour conf = new ConfJour();

						conf._jour = DateJour;
						conf._enable = true;
						conf._permanent = IsPermanent;
						// The date is added before serialization because the device receives the
						// full list, not just the new entry.
						_confjp._joursList.Add(conf);
						try
						{



							List<byte> bytes = _confjp.JoursToBytes();
							// Encapsulation data 
							List<byte> dataOutputEncap = new List<byte>();
							ProtocolZenvinix.EncapsulationZenvinix(cmd, bytes, dataOutputEncap);
							List<byte> frameReponse = await _sessionBle.SendZenvinixDataOverBle(dataOutputEncap);
							// The first response byte is the status; on NACK the entry is removed,
							// so the working copy matches the device again.
							if (frameReponse.ElementAt(0) == CMD_NACK)
							{
								_confjp._joursList.Remove(conf);
								await Application.Current.MainPage.DisplayAlert(FicLangue.S_Erreur, "Jour non ajouté", "OK");
								// This early return skips the reset at the end, so the flag is
								// cleared here.
								SimpleVwMdl.isCommandBusy = false;
								return;
							}
							if (_type == "Ferier")
							{
								_currConfig._feriers.copyFrom(_confjp);
							}
							else
							{
								_currConfig._speciaux.copyFrom(_confjp);
							}
							// GestionJoursVwMdl subscribes to this message and reloads its list
							// from the shared configuration that was just updated.
							MessagingCenter.Send<CalendrierJoursVwMdl>(this, "CalendarShutDownCommand");
							await _navigation.PopModalAsync();
						}
						catch (Exception ex)
						{
							// A send or encapsulation failure is treated like a NACK and the added
							// entry is removed.
							_confjp._joursList.Remove(conf);
							await Application.Current.MainPage.DisplayAlert(FicLangue.S_Erreur, "Jour non ajouté", "OK");
						}

					}
					else
					{
						await Application.Current.MainPage.DisplayAlert(FicLangue.S_Erreur, "Date déjà existante", "OK");

					}
				}
				else
				{
					await Application.Current.MainPage.DisplayAlert(FicLangue.S_Erreur, "Nombre de jours maximum atteint", "OK");

				}
				SimpleVwMdl.isCommandBusy = false;
			}


		}





	}
}
