/*
 * Edits a working copy of the central's five holiday or special periods and sends it over BLE when
 * saved. The constructor uses the type string to pick which stored configuration (_feriers or
 * _speciaux) to copy and which SET command to send. The bound properties read and write that copy
 * by index 0 to 4. Sauvegarder asks for confirmation, frames the copy and sends it; only after a
 * non-empty, non-NACK answer does it replace the stored list. The shared SimpleVwMdl.isCommandBusy
 * flag stops a second command from starting while one runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

using m2000bt.Model;
using m2000bt.Model.Communication;
using m2000bt.Model.Data.ConfPlagesHoraires;
using m2000bt.ViewModel._Base;

using Xamarin.Forms;

using static m2000bt.Model.Constantes.ProtocolZenvinix_Cst;

namespace m2000bt.ViewModel.MasterDetailConfiguration.Pages.MenuCentrale.GestionPlageHoraires
{
	/// <summary>
	/// Les cinq périodes fériées ("Ferier") ou spéciales ("Special") de la centrale
	/// </summary>
	public class GestionPeriodesVwMdl : BaseConfCentralVwMdl
	{
		ConfJoursPeriodes _confjp;
		String _type;
		CMD_ZENVINIX _cmd;

		/// <summary>
		/// ///////////////////////////////////////// CONSTRUCTOR /////////////////////////////////////////
		/// </summary>
		public GestionPeriodesVwMdl(INavigation nav, String type)
		{
			_type = type;
			_navigation = nav;
			// Any type other than exactly "Ferier" (case-sensitive) selects the special-period
			// command, just as ConfCentrale selects _speciaux.
			_cmd = (_type == "Ferier") ? CMD_ZENVINIX.SET_PERIODE_FERIE : CMD_ZENVINIX.SET_PERIODE_SPECIAL;

			_confjp = new ConfJoursPeriodes();
			// The edits go into this copy, so the stored configuration keeps its values until the
			// central accepts a save.
			_confjp.copyFrom(ConfCentrale);
			// The P(0) to P(4) accessors need at least five entries, so an empty list is filled
			// first.
			if (_confjp._periodesList.Count == 0)
			{
				_confjp.initPeriodes();
			}

			SauvegarderCommand = new Command(async () => await Sauvegarder());
		}

		ConfJoursPeriodes ConfCentrale => (_type == "Ferier") ? _currConfig._feriers : _currConfig._speciaux;
		/// <summary>
		/// Throws when the list holds fewer than i + 1 periods.
		/// </summary>
		ConfPeriode P(int i) => _confjp._periodesList[i];

		public bool Periode1Enable { get => P(0)._enable; set { P(0)._enable = value; RaisePropertyChanged(); } }
		public bool Periode2Enable { get => P(1)._enable; set { P(1)._enable = value; RaisePropertyChanged(); } }
		public bool Periode3Enable { get => P(2)._enable; set { P(2)._enable = value; RaisePropertyChanged(); } }
		public bool Periode4Enable { get => P(3)._enable; set { P(3)._enable = value; RaisePropertyChanged(); } }
		public bool Periode5Enable { get => P(4)._enable; set { P(4)._enable = value; RaisePropertyChanged(); } }

		/// <summary>
		/// Choosing a start or end date also clears _permanent on that period, so it is no longer
		/// marked as permanent.
		/// </summary>
		public DateTime Periode1DateDebut { get => P(0)._jourDebut; set { P(0)._jourDebut = value; P(0)._permanent = false; RaisePropertyChanged(); } }
		public DateTime Periode2DateDebut { get => P(1)._jourDebut; set { P(1)._jourDebut = value; P(1)._permanent = false; RaisePropertyChanged(); } }
		public DateTime Periode3DateDebut { get => P(2)._jourDebut; set { P(2)._jourDebut = value; P(2)._permanent = false; RaisePropertyChanged(); } }
		public DateTime Periode4DateDebut { get => P(3)._jourDebut; set { P(3)._jourDebut = value; P(3)._permanent = false; RaisePropertyChanged(); } }
		public DateTime Periode5DateDebut { get => P(4)._jourDebut; set { P(4)._jourDebut = value; P(4)._permanent = false; RaisePropertyChanged(); } }

		public DateTime Periode1DateFin { get => P(0)._jourFin; set { P(0)._jourFin = value; P(0)._permanent = false; RaisePropertyChanged(); } }
		public DateTime Periode2DateFin { get => P(1)._jourFin; set { P(1)._jourFin = value; P(1)._permanent = false; RaisePropertyChanged(); } }
		public DateTime Periode3DateFin { get => P(2)._jourFin; set { P(2)._jourFin = value; P(2)._permanent = false; RaisePropertyChanged(); } }
		public DateTime Periode4DateFin { get => P(3)._jourFin; set { P(3)._jourFin = value; P(3)._permanent = false; RaisePropertyChanged(); } }
		public DateTime Periode5DateFin { get => P(4)._jourFin; set { P(4)._jourFin = value; P(4)._permanent = false; RaisePropertyChanged(); } }

		public bool SauvegarderCommandVisible { get; } = true;

		// -----------------------------------------------------------------------
		// ////////////////////////// ENVOI DES 5 PERIODES A LA CENTRALE //////////////////////////
		// -----------------------------------------------------------------------
		public ICommand SauvegarderCommand { get; set; }
		public async Task Sauvegarder()
		{
			// When another command holds the shared flag, the call returns at once without
			// prompting.
			if (!SimpleVwMdl.isCommandBusy)
			{
				SimpleVwMdl.isCommandBusy = true;
				try
				{
					// If the user declines, nothing is sent and the stored configuration is
					// unchanged.
					if (await Application.Current.MainPage.DisplayAlert(FicLangue.S_Avertissement, FicLangue.S_Sauvegarder + " ?", FicLangue.S_OUI, FicLangue.S_NON))
					{
						// Encapsulation data 
						List<byte> dataOutputEncap = new List<byte>();
						ProtocolZenvinix.EncapsulationZenvinix(_cmd, _confjp.PeriodesToBytes(), dataOutputEncap);
						List<byte> frameReponse = await _sessionBle.SendZenvinixDataOverBle(dataOutputEncap);
						// An empty answer, or one whose first byte is CMD_NACK, counts as a
						// failure and leaves ConfCentrale untouched.
						if ((frameReponse.Count == 0) || (frameReponse.ElementAt(0) == CMD_NACK))
						{
							await Application.Current.MainPage.DisplayAlert(FicLangue.S_Erreur, "CMD_ZENVINIX(" + _cmd.ToString() + ") Check SIGNAL POWER", "OK");
						}
						else
						{
							// Only the period list of the stored configuration is replaced, with
							// the list of a ConfJoursPeriodes built from the working copy.
							ConfCentrale._periodesList = new ConfJoursPeriodes(_confjp)._periodesList;
						}
					}
				}
				catch (Exception)
				{
					// Any exception from the prompt, the framing or the BLE exchange gives the
					// same message as a refused answer.
					await Application.Current.MainPage.DisplayAlert(FicLangue.S_Erreur, "CMD_ZENVINIX(" + _cmd.ToString() + ") Check SIGNAL POWER", "OK");
				}
				// This runs after the try/catch, so a failed send still frees the shared flag for
				// the next command.
				SimpleVwMdl.isCommandBusy = false;
			}
		}
	}
}
