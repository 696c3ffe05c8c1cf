/*
 * Main menu of the time-slot settings: each of its five commands pushes one page onto the
 * navigation stack. Holiday and special screens share the same page classes and differ only in
 * their title and in a type string, "Ferier" or "Special". Every handler uses the same pattern: it
 * returns at once if the shared busy flag is set, otherwise it sets the flag, awaits the push and
 * clears the flag. A push that throws is caught and ignored, so the flag is still reset and the
 * menu stays usable.
 */
using System;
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


namespace m2000bt.ViewModel.MasterDetailConfiguration.Pages.MenuCentrale.GestionPlageHoraires
{
	public class GestionGlobalePlagesHorairesVwMdl : BaseConfCentralVwMdl
	{


		// -----------------------------------------------------------------------
		// -----------------------------------------------------------------------
		// -----------------------------------------------------------------------
		public GestionGlobalePlagesHorairesVwMdl(INavigation nav)
		{
            
            _navigation = nav;
            // Each command wraps an async handler; the busy flag, not the Command's CanExecute,
            // prevents concurrent navigations.
            GestionPlagesHorairesCommand = new Command(async () => await GestionPlagesHoraires());
			GestionJoursFeriesCommand = new Command(async () => await GestionJoursFeries());
			GestionPeriodesFeriesCommand = new Command(async () => await GestionPeriodesFeries());
            GestionJoursSpeciauxCommand = new Command(async () => await GestionJoursSpeciaux());
			GestionPeriodesSpecialesCommand = new Command(async () => await GestionPeriodesSpeciales());

		}


		// -----------------------------------------------------------------------
		// -----------------------------------------------------------------------
		// -----------------------------------------------------------------------
		public ICommand GestionPlagesHorairesCommand { get; set; }
		private async Task GestionPlagesHoraires()
		{
			// SimpleVwMdl.isCommandBusy is static and shared with the other view models, so a
			// command still running elsewhere also blocks this one.
			if (!SimpleVwMdl.isCommandBusy)
			{
				SimpleVwMdl.isCommandBusy = true;
				// Catching here guarantees the flag is cleared below even if the push fails;
				// without it one failure would leave every guarded command disabled.
				try
				{ await _navigation.PushAsync(new GestionPlagesHorairesVw()); }
				catch (Exception ex) { }
				SimpleVwMdl.isCommandBusy = false;
			}
		}


		// -----------------------------------------------------------------------
		// -----------------------------------------------------------------------
		// -----------------------------------------------------------------------
		public ICommand GestionJoursFeriesCommand { get; set; }
		private async Task GestionJoursFeries()
		{
			if (!SimpleVwMdl.isCommandBusy)
			{
				SimpleVwMdl.isCommandBusy = true;
				// The "Ferier" string is compared literally by GestionJoursVwMdl to choose the
				// holiday list and SET_JOUR_FERIE.
				try
				{ await _navigation.PushAsync(new GestionJoursVw(FicLangue.S_ButtJoursFerier, "Ferier")); }
				catch (Exception ex) { }
				SimpleVwMdl.isCommandBusy = false;
			}
		}


		// -----------------------------------------------------------------------
		// -----------------------------------------------------------------------
		// -----------------------------------------------------------------------
		public ICommand GestionPeriodesFeriesCommand { get; set; }
		private async Task GestionPeriodesFeries()
		{
			if (!SimpleVwMdl.isCommandBusy)
			{
				SimpleVwMdl.isCommandBusy = true;
				// The periods page receives the same "Ferier" or "Special" pair, so both page
				// kinds stay consistent for one category.
				try
				{ await _navigation.PushAsync(new GestionPeriodesVw(FicLangue.S_ButtPeriodesFeries, "Ferier")); }
				catch (Exception ex) { }
				SimpleVwMdl.isCommandBusy = false;
			}
		}



		// -----------------------------------------------------------------------
		// -----------------------------------------------------------------------
		// -----------------------------------------------------------------------
		public ICommand GestionJoursSpeciauxCommand { get; set; }
		private async Task GestionJoursSpeciaux()
		{
			if (!SimpleVwMdl.isCommandBusy)
			{
				SimpleVwMdl.isCommandBusy = true;
				// "Special" only has to differ from "Ferier": GestionJoursVwMdl sends any other
				// value to the special list and SET_JOUR_SPECIAL.
				try
				{ await _navigation.PushAsync(new GestionJoursVw(FicLangue.S_ButtJoursSpeciaux, "Special")); }
				catch (Exception ex) { }
				SimpleVwMdl.isCommandBusy = false;
			}
		}


		// -----------------------------------------------------------------------
		// -----------------------------------------------------------------------
		// -----------------------------------------------------------------------
		public ICommand GestionPeriodesSpecialesCommand { get; set; }
		private async Task GestionPeriodesSpeciales()
		{
			if (!SimpleVwMdl.isCommandBusy)
			{
				SimpleVwMdl.isCommandBusy = true;
				// The title resource differs from the other periods entry, but the flow is
				// identical.
				try
				{ await _navigation.PushAsync(new GestionPeriodesVw(FicLangue.S_ButtPeriodesSpecialles, "Special")); }
				catch (Exception ex) { }
				SimpleVwMdl.isCommandBusy = false;
			}
		}
	}
}
