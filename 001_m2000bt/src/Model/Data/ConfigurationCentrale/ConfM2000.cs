/*
 * Gathers the whole central configuration: general settings, relays, app users, groups, sessions,
 * time schedules, and two day/period sets. The constructor creates each part with its defaults;
 * the schedule list starts empty. setConfig assigns the other instance's parts to its own fields,
 * except the schedules, which it places one by one by index.
 */
namespace m2000bt.Model.Data.ConfigurationCentrale
{
    public class ConfM2000
    {
        public ConfGenerale _generale;   
        public ConfAllRelais _relais;
        public ConfAppUsers _appUsers;
        public ConfAllGroups _groups;
        public ConfAllSessions _sessions;
        public ObjetModifie.MList<ConfPlagesHoraires.PlageHoraire> _plageHorairesList;
        public ConfPlagesHoraires.ConfJoursPeriodes _feriers;
        public ConfPlagesHoraires.ConfJoursPeriodes _speciaux;
        public ConfM2000()
        {
            _generale = new ConfGenerale();
            _relais = new ConfAllRelais();
            _appUsers = new ConfAppUsers();
            _groups = new ConfAllGroups();
            _sessions = new ConfAllSessions();
            //memoire programmes
            _plageHorairesList = new ObjetModifie.MList<ConfPlagesHoraires.PlageHoraire>();
            _feriers = new ConfPlagesHoraires.ConfJoursPeriodes();
            _speciaux = new ConfPlagesHoraires.ConfJoursPeriodes();
        }

       
        /// <summary>
        /// ConfAllRelais, ConfAllGroups, ConfAllSessions and ConfJoursPeriodes are classes, so
        /// these assignments share the objects with confTMP instead of copying them. Each schedule
        /// goes to the same index here through ReplaceAt, counted with a byte.
        /// </summary>
        public void setConfig(ConfM2000 confTMP)
        {
            _generale = confTMP._generale;
            _relais = confTMP._relais;
            _appUsers = confTMP._appUsers;
            _groups = confTMP._groups;
            _sessions = confTMP._sessions;
            byte i = 0;
            foreach (ConfPlagesHoraires.PlageHoraire ph in confTMP._plageHorairesList)
            {
                _plageHorairesList.ReplaceAt(i, ph);
                i++;
            }
            _feriers = confTMP._feriers;
            _speciaux = confTMP._speciaux;
        }

    }
}
