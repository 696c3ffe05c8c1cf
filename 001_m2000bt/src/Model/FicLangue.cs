// FicLangue : textes de l'application en francais, anglais et italien, plus la mise en forme des noms envoyes a la centrale.
// La langue choisie (LangueChoisie) est statique ; chaque texte est relu a chaque acces, donc les pages construites
// apres un changement de langue s'affichent dans la nouvelle langue.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace m2000bt.Model
{
    /// <summary>Langues disponibles, dans l'ordre de LanguesOpt</summary>
    public enum Langues { FRANCAIS, ANGLAIS, ITALIEN }

    /// <summary>Textes de l'application dans la langue choisie</summary>
    public class FicLangue
    {
        /// <summary>
        /// The one language setting for the whole process. Every T call reads it, and both the
        /// static texts and the Instance property go through this field. It starts as ANGLAIS, so
        /// until something sets LangueChoisie every property returns its English text.
        /// </summary>
        private static Langues _langueChoisie = Langues.ANGLAIS;
        /// <summary>
        /// A single shared object that holds no state of its own. LangueChoisie below only reads
        /// and writes the static field, so setting the language through this instance or any other
        /// FicLangue object changes every text in the same way.
        /// </summary>
        public static FicLangue Instance { get; } = new FicLangue();
        /// <summary>
        /// The value is not checked and is stored as given. Any value other than FRANCAIS or
        /// ITALIEN makes T return the English text, including a number cast to Langues that has no
        /// name. For example, (Langues)3, the position of "DEFAULT" in LanguesOpt, shows English.
        /// </summary>
        public Langues LangueChoisie { get => _langueChoisie; set => _langueChoisie = value; }

        /// <summary>
        /// Chooses one of three strings from the current setting: FRANCAIS gives fr, ITALIEN gives
        /// it, and every other value gives en. For example, with ITALIEN set, T("Aide", "Help",
        /// "Aiuto") returns "Aiuto"; with ANGLAIS or an unnamed value it returns "Help".
        /// </summary>
        private static string T(string fr, string en, string it) => _langueChoisie == Langues.FRANCAIS ? fr : _langueChoisie == Langues.ITALIEN ? it : en;
        /// <summary>
        /// The same choice for arrays. The chosen array is returned as is, not copied. The callers
        /// below create their arrays with new[] inside the property body, so each read gets a fresh
        /// array and changing an element does not affect the next read. An index means the same
        /// thing in all three arrays, so they must keep the same length and order.
        /// </summary>
        private static string[] T(string[] fr, string[] en, string[] it) => _langueChoisie == Langues.FRANCAIS ? fr : _langueChoisie == Langues.ITALIEN ? it : en;
        /// <summary>
        /// Builds nb labels numbered from 1 by plain concatenation, so the prefix must carry its
        /// own trailing space. For example, Numeros("Relay ", 4) gives "Relay 1", "Relay 2", "Relay
        /// 3", "Relay 4". An nb of 0 gives an empty array, and a negative nb makes Enumerable.Range
        /// throw ArgumentOutOfRangeException.
        /// </summary>
        private static string[] Numeros(string debut, int nb) => Enumerable.Range(1, nb).Select(i => debut + i).ToArray();

        #region Mise en forme des noms
        /// <summary>Nom ou mot de passe pour la centrale (un octet par caractere) : majuscules, sans accents, ASCII imprimable</summary>
        public static string formatM2000nom(string nom)
        {
            // Produces one output character for each character kept from the decomposed,
            // upper-cased text. Nothing here caps the length, so any size limit has to be applied
            // elsewhere.
            var sb = new StringBuilder();
            // A null name is treated as empty and gives "". FormD splits an accented letter into
            // its base letter followed by a combining mark, so the mark can be dropped below while
            // the letter is kept. Upper-casing uses the invariant culture, so the result does not
            // depend on the device language. For example, "café" becomes "CAFE" followed by the
            // combining acute accent.
            foreach (char c in (nom ?? "").Normalize(NormalizationForm.FormD).ToUpperInvariant())
            {
                // Drops combining marks, which is what removes the accents, and every control
                // character below the space, including tab, CR and LF. A tab is therefore dropped
                // here before the whitespace rule on the next line could turn it into a space.
                if (CharUnicodeInfo.GetUnicodeCategory(c) == UnicodeCategory.NonSpacingMark || c < ' ') continue;
                // Characters from space to '~' are kept unchanged. Anything above '~' becomes a
                // space if it is whitespace, such as a no-break space, and '-' otherwise, such as
                // '€' or 'Œ', which FormD does not split. For example, "café € 2" gives "CAFE -
                // 2", and "Œuvre" gives "-UVRE". DEL is above '~' and is not whitespace, so it
                // also becomes '-'.
                sb.Append(c <= '~' ? c : char.IsWhiteSpace(c) ? ' ' : '-');
            }
            return sb.ToString();
        }
        /// <summary>Nom de groupe lu dans la centrale : sans bourrage, 20 caracteres au plus</summary>
        public static string formatM2000GrpTaille(string nom) => Taille(nom, Constantes.ConfGroup_Cst.MAX_LEN_NOM_GROUP);
        /// <summary>Nom de plage horaire lu dans la centrale : sans bourrage, 20 caracteres au plus</summary>
        public static string formatM2000PlageHorTaille(string nom) => Taille(nom, 20);
        /// <summary>
        /// A null name gives "". Trim removes any mix of NUL and space characters, but only at the
        /// two ends, so padding inside the name stays. The cut to max happens after trimming, so
        /// trailing padding never counts against the limit. For example, with max 20, "PORTE A"
        /// followed by three NULs gives "PORTE A", and a 25-letter name with no padding keeps its
        /// first 20 letters.
        /// </summary>
        private static string Taille(string nom, int max) { var s = (nom ?? "").Trim('\0', ' '); return s.Length > max ? s.Substring(0, max) : s; }
        #endregion

        #region Langues, menus, titres
        /// <summary>
        /// These are plain labels, not passed through T, so the list reads the same in every
        /// language. The first three positions match the order of Langues: 0 FRANCAIS, 1 ANGLAIS, 2
        /// ITALIEN. The fourth, "DEFAULT", has no named Langues member, and T gives English for any
        /// unnamed value.
        /// </summary>
        public static string[] LanguesOpt => new[] { "FRANCAIS", "ENGLISH", "ITALIANO", "DEFAULT" };
        /// <summary>
        /// Italian repeats the English word here. T still needs all three arguments, so each
        /// language must be filled even when the texts are the same.
        /// </summary>
        public static string AccueilTitre => T("Accueil", "Home", "Home");
        public static string AideString => T("Aide", "Help", "Aiuto");
        /// <summary>
        /// Its wording is shorter than BddCentralString, which names both backup and restore.
        /// </summary>
        public static string BackUpString => T("Sauvegarde", "Backup", "Backup");
        public static string BddCentralString => T("Sauvegarde / restauration", "Backup / restore", "Backup / ripristino");
        public static string CommandString => T("Commandes", "Commands", "Comandi");
        /// <summary>
        /// The name SlimPlus is kept as is in all three languages; only the word for remote is
        /// translated.
        /// </summary>
        public static string SlimPlusString => T("Télécommande SlimPlus", "SlimPlus remote", "Telecomando SlimPlus");
        public static string ConfigCentraleTitre => T("Configuration", "Configuration", "Configurazione");
        public static string ConfigUtilisateursTitre => T("Utilisateurs de la centrale", "Central users", "Utenti della centrale");
        public static string ContactString => T("Contact", "Contact", "Contatti");
        public static string DeconnexionString => T("Déconnexion", "Disconnect", "Disconnetti");
        /// <summary>
        /// Whatever the property name suggests, the text returned is the word for language in each
        /// of the three languages.
        /// </summary>
        public static string ExitString => T("Langue", "Language", "Lingua");
        public static string GestionGroupesUsersCentraleString => T("Groupes", "Groups", "Gruppi");
        public static string GestionUserString => T("Utilisateurs", "Users", "Utenti");
        public static string HistoriqueString => T("Historique", "History", "Storico");
        public static string nomMenuCentraleString => T("Centrale", "Central", "Centrale");
        public static string nomMenuInformationString => T("Information", "Information", "Informazioni");
        public static string PlageHoraireString => T("Plages horaires", "Time slots", "Fasce orarie");
        public static string TabSecGroupeTitre => T("Groupe", "Group", "Gruppo");
        public static string TabSecUsersTitre => T("Utilisateurs", "Users", "Utenti");
        public static string S_Generale => T("Générale", "General", "Generale");
        public static string S_Relais => T("Relais", "Relays", "Relè");
        /// <summary>
        /// An image resource name, not a translation. It is returned unchanged in every language,
        /// unlike the label S_Generale above.
        /// </summary>
        public static string S_img_Generale => "ic_setting";
        /// <summary>
        /// Like S_img_Generale, the same string whatever language is set.
        /// </summary>
        public static string S_img_Relais => "ic_commandes";
        #endregion

        #region Accueil et connexion
        /// <summary>
        /// Ends with a space in all three languages so a central name can be appended directly, as
        /// in "Connect to " followed by the name.
        /// </summary>
        public static string ConnexionCentraleString => T("Connexion à ", "Connect to ", "Connessione a ");
        public static string ConnexionString => T("Se connecter", "Log in", "Accedi");
        /// <summary>
        /// Pairs with GroupListCentraleNonInitString on the next line: one label for a central that
        /// is already configured, one for a new central.
        /// </summary>
        public static string GroupListCentraleInitString => T("Centrale configurée", "Configured central", "Centrale configurata");
        public static string GroupListCentraleNonInitString => T("Nouvelle centrale (non configurée)", "New central (not configured)", "Nuova centrale (non configurata)");
        public static string LoginString => T("Identifiant", "Login", "Login");
        public static string MacAddressString => T("Adresse MAC", "MAC address", "Indirizzo MAC");
        public static string MessageActivationBle => T("Activez le Bluetooth", "Turn on Bluetooth", "Attiva il Bluetooth");
        public static string MotPasseString => T("Mot de passe", "Password", "Password");
        public static string NomString => T("Nom", "Name", "Nome");
        #endregion

        #region Boutons et mots courants
        /// <summary>
        /// Short state word. S_Active and S_Desactive below are a separate enabled/disabled pair.
        /// </summary>
        public static string S_Actif => T("Actif", "On", "Attivo");
        public static string S_Active => T("Activé", "Enabled", "Abilitato");
        public static string S_Desactive => T("Désactivé", "Disabled", "Disabilitato");
        public static string S_Annuler => T("Annuler", "Cancel", "Annulla");
        public static string S_Avertissement => T("Avertissement", "Warning", "Attenzione");
        public static string S_Erreur => T("Erreur", "Error", "Errore");
        /// <summary>
        /// In lower case in all three languages, unlike the capitalised button texts around it.
        /// </summary>
        public static string S_Modifier => T("modifier", "modify", "modificare");
        public static string S_Nom => T("Nom", "Name", "Nome");
        public static string S_NON => T("Non", "No", "No");
        /// <summary>
        /// Not passed through T, so "OK" is shown whatever language is set.
        /// </summary>
        public static string S_OK => "OK";
        public static string S_OUI => T("Oui", "Yes", "Sì");
        public static string S_Precedent => T("Précédent", "Previous", "Indietro");
        public static string S_Recherche => T("Rechercher", "Search", "Cerca");
        public static string S_Sauvegarder => T("Sauvegarder", "Save", "Salva");
        public static string S_Suivant => T("Suivant", "Next", "Avanti");
        public static string S_Supprimer => T("Supprimer", "Delete", "Elimina");
        public static string S_Type => T("Type", "Type", "Tipo");
        public static string S_Valider => T("Valider", "Confirm", "Conferma");
        #endregion

        #region Utilisateurs
        public static string AjoutUserString => T("Ajouter un utilisateur", "Add a user", "Aggiungi un utente");
        public static string AjoutUserString2 => T("Ajouter", "Add", "Aggiungi");
        public static string S_ButtonSearchUserById => T("Rechercher par identifiant", "Search by ID", "Cerca per ID");
        public static string S_ButtonSearchUserByName => T("Rechercher par nom", "Search by name", "Cerca per nome");
        public static string S_ConfirmSuppressionUtilisateur => T("Supprimer cet utilisateur ?", "Delete this user?", "Eliminare questo utente?");
        public static string S_GroupeDeLUtilisateur => T("Groupe de l'utilisateur", "User group", "Gruppo dell'utente");
        public static string S_Lecturebadge => T("Lire un badge", "Read a badge", "Leggi un badge");
        public static string S_NonRecherche => T("Aucune recherche", "No search yet", "Nessuna ricerca");
        #endregion

        #region Groupes, relais, plages horaires
        public static string S_ConfigurationGenerale => T("Configuration générale", "General configuration", "Configurazione generale");
        public static string S_ConfigurationGroupe => T("Configuration du groupe", "Group configuration", "Configurazione del gruppo");
        public static string S_ConfigurationPlageHoraire => T("Configuration de la plage horaire", "Time slot configuration", "Configurazione della fascia oraria");
        public static string S_ConfigurationRelais => T("Configuration des relais", "Relay configuration", "Configurazione dei relè");
        public static string S_ConfigurationSauvegarde => T("Configuration enregistrée", "Configuration saved", "Configurazione salvata");
        public static string S_EntreeConditionnelle => T("Entrée conditionnelle", "Conditional input", "Ingresso condizionato");
        public static string S_GestionGroupes => T("Gestion du groupe", "Group settings", "Gestione del gruppo");
        /// <summary>
        /// Ends with a space in each language so a group number or name can follow directly, giving
        /// for example "Group 3".
        /// </summary>
        public static string S_Groupe => T("Groupe ", "Group ", "Gruppo ");
        public static string S_GroupeCree => T("Groupe créé", "Group created", "Gruppo creato");
        public static string S_GroupeModifie => T("Groupe modifié", "Group modified", "Gruppo modificato");
        public static string S_GrpEtat => T("Groupe actif", "Group enabled", "Gruppo attivo");
        public static string S_ModedeFonctionnementduRelais => T("Mode de fonctionnement du relais", "Relay operating mode", "Modalità di funzionamento del relè");
        public static string RowModeEditPlageHoraires => T("Mode de fonctionnement", "Operating mode", "Modalità di funzionamento");
        public static string S_PasseDroitAntiPassBack => T("Passe-droit anti-passback", "Anti-passback override", "Esenzione anti-passback");
        public static string S_PasseDroitEntreeCondi => T("Passe-droit entrée conditionnelle", "Conditional input override", "Esenzione ingresso condizionato");
        public static string S_Temporisation => T("Temporisation", "Delay", "Temporizzazione");
        public static string S_ButtJoursFerier => T("Jours fériés", "Public holidays", "Giorni festivi");
        public static string S_ButtJoursSpeciaux => T("Jours spéciaux", "Special days", "Giorni speciali");
        public static string S_ButtPeriodesFeries => T("Périodes fériées", "Holiday periods", "Periodi festivi");
        public static string S_ButtPeriodesSpecialles => T("Périodes spéciales", "Special periods", "Periodi speciali");
        public static string S_ButtPlagesHoraires => T("Plages horaires", "Time slots", "Fasce orarie");
        public static string S_ModeAffichage => T("Mode d'affichage", "Display mode", "Modalità di visualizzazione");
        /// <summary>
        /// The text means "every year" in all three languages, not "permanent". Compare
        /// S_Question33, which does say "Permanent".
        /// </summary>
        public static string S_Permanent => T("Tous les ans", "Every year", "Ogni anno");
        public static string S_PlageEtat => T("Plage active", "Time slot enabled", "Fascia attiva");
        public static string S_PlageHoraire => T("Plage horaire", "Time slot", "Fascia oraria");
        public static string S_PlageHoraireGestionNormale => T("Plage horaire normale", "Normal time slot", "Fascia oraria normale");
        public static string S_PlageHoraireManager => T("Modifier la plage horaire", "Edit the time slot", "Modifica fascia oraria");
        public static string S_PlageHoraireModifiee => T("Plage horaire enregistrée", "Time slot saved", "Fascia oraria salvata");
        public static string S_PlageHoraireOuvertureForcee => T("Plage d'ouverture forcée", "Forced opening time slot", "Fascia di apertura forzata");
        public static string S_PlageHoraireValiditeGroup => T("Plage horaire de validité", "Validity time slot", "Fascia oraria di validità");
        public static string S_titreGestionPlagesHorairesGlobal => T("Gestion des plages horaires", "Time slot management", "Gestione fasce orarie");
        #endregion

        #region Historique, sauvegarde, configuration
        public static string S_ChargerLaBdd => T("Charger la base", "Load the database", "Carica il database");
        public static string S_SauvegarderLaBdd => T("Sauvegarder la base", "Save the database", "Salva il database");
        public static string S_DateDebut => T("Date de début", "Start date", "Data di inizio");
        public static string S_DonneesErronee => T("Données reçues erronées", "Invalid data received", "Dati ricevuti errati");
        public static string S_Evenements => T("Lire les événements", "Read the events", "Leggi gli eventi");
        public static string S_GestionEvenements => T("Historique des événements", "Event history", "Storico eventi");
        public static string S_NombreDeJours => T("Nombre de jours", "Number of days", "Numero di giorni");
        public static string S_ResetUsineM2000 => T("Retour usine", "Factory reset", "Ripristino di fabbrica");
        /// <summary>
        /// First of four wizard explanations, one per set-up step: general settings, first group,
        /// first time slot, then relays.
        /// </summary>
        public static string WizardExplicationConfigGenerale => T("Donnez un nom à la centrale, choisissez son mode et l'identifiant de l'administrateur.", "Name the central, choose its mode and the administrator login.", "Dare un nome alla centrale, scegliere la modalità e il login dell'amministratore.");
        public static string WizardExplicationConfigGroupe => T("Créez le premier groupe : nom, type, canaux et plage horaire.", "Create the first group: name, type, channels and time slot.", "Creare il primo gruppo: nome, tipo, canali e fascia oraria.");
        public static string WizardExplicationConfigPlagehoraire => T("Réglez les horaires de la première plage horaire.", "Set the hours of the first time slot.", "Impostare gli orari della prima fascia oraria.");
        public static string WizardExplicationConfigrelais => T("Réglez le mode et la temporisation de chaque relais.", "Set the mode and the delay of each relay.", "Impostare la modalità e la temporizzazione di ogni relè.");
        #endregion

        #region Messages S_QuestionNN (S_Question00 precede une action : "Confirmer : " + action)
        public static string S_Question00 => T("Confirmer : ", "Confirm: ", "Confermare: ");
        public static string S_Question01 => T("Remettre la centrale en configuration usine ?", "Reset the central to factory settings?", "Ripristinare la centrale alle impostazioni di fabbrica?");
        public static string S_Question02 => T("Connexion", "Connection", "Connessione");
        public static string S_Question03 => T("La centrale a refusé la configuration générale", "The central refused the general configuration", "La centrale ha rifiutato la configurazione generale");
        public static string S_Question04 => T("La centrale a refusé les identifiants", "The central refused the login data", "La centrale ha rifiutato le credenziali");
        public static string S_Question05 => T("Sauvegarder les utilisateurs dans le fichier", "Save the users to the file", "Salvare gli utenti nel file");
        public static string S_Question06 => T("Opération réussie", "Success", "Operazione riuscita");
        public static string S_Question11 => T("Suppression de l'utilisateur impossible", "Could not delete the user", "Impossibile eliminare l'utente");
        public static string S_Question12 => T("Utilisateur introuvable", "User not found", "Utente non trovato");
        /// <summary>
        /// Ends with ": " in each language so an error text can be appended directly after it.
        /// </summary>
        public static string S_Question13 => T("Erreur centrale : ", "Central error: ", "Errore centrale: ");
        public static string S_Question14 => T("Arrêter l'opération en cours", "Stop the current operation", "Interrompere l'operazione in corso");
        public static string S_Question15 => T("Charger le fichier dans la centrale", "Load the file into the central", "Caricare il file nella centrale");
        public static string S_Question16 => T("Configurer les plages horaires maintenant ?", "Configure the time slots now?", "Configurare ora le fasce orarie?");
        public static string S_Question17 => T("Connexion Bluetooth", "Bluetooth connection", "Connessione Bluetooth");
        public static string S_Question18 => T("Actualiser la liste", "Refresh the list", "Aggiorna l'elenco");
        public static string S_Question19 => T("Nombre d'utilisateurs", "Number of users", "Numero di utenti");
        public static string S_Question20 => T("Identifiants administrateur", "Administrator login", "Credenziali amministratore");
        /// <summary>
        /// The 1-to-20 limit exists only in this message. formatM2000nom does not shorten names, so
        /// nothing in this file enforces it.
        /// </summary>
        public static string S_Question21 => T("Le login doit avoir de 1 à 20 caractères", "The login must have 1 to 20 characters", "Il login deve avere da 1 a 20 caratteri");
        /// <summary>
        /// The same 1-to-20 wording as S_Question21, applied to the password.
        /// </summary>
        public static string S_Question22 => T("Le mot de passe doit avoir de 1 à 20 caractères", "The password must have 1 to 20 characters", "La password deve avere da 1 a 20 caratteri");
        public static string S_Question23 => T("Login ou mot de passe incorrect", "Wrong login or password", "Login o password errati");
        public static string S_Question23B => T("Connexion refusée par la centrale", "Connection refused by the central", "Connessione rifiutata dalla centrale");
        public static string S_Question24 => T("Créer un groupe", "Create a group", "Crea un gruppo");
        public static string S_Question26 => T("Erreur de lecture de l'historique", "History read error", "Errore di lettura dello storico");
        public static string S_Question27 => T("Aucun événement sur la période", "No event in this period", "Nessun evento nel periodo");
        /// <summary>
        /// S_Question28 to S_Question33 label the user fields in this order: ID, last name, first
        /// name, group, valid until, permanent.
        /// </summary>
        public static string S_Question28 => T("Identifiant", "User ID", "Identificativo");
        /// <summary>
        /// "Nom" means last name here, which is why English reads "Last name" and Italian
        /// "Cognome". S_Nom and NomString give the plain word "Name" or "Nome".
        /// </summary>
        public static string S_Question29 => T("Nom", "Last name", "Cognome");
        public static string S_Question30 => T("Prénom", "First name", "Nome");
        public static string S_Question31 => T("Groupe", "Group", "Gruppo");
        public static string S_Question32 => T("Fin de validité", "Valid until", "Valido fino al");
        public static string S_Question33 => T("Permanent", "Permanent", "Permanente");
        public static string S_Question34 => T("Utilisateur(s) ajouté(s)", "User(s) added", "Utente/i aggiunto/i");
        public static string S_Question35 => T("Cet identifiant existe déjà", "This ID already exists", "Questo identificativo esiste già");
        public static string S_Question36 => T("Utilisateur enregistré", "User saved", "Utente salvato");
        public static string S_Question37 => T("Choisissez un fichier", "Choose a file", "Scegliere un file");
        public static string S_Question38 => T("Paramètres de la centrale", "Central settings", "Parametri della centrale");
        public static string S_Question40 => T("Nom de la centrale", "Central name", "Nome della centrale");
        public static string S_Question41 => T("Plages horaires", "Time slots", "Fasce orarie");
        public static string S_Question42 => T("Mode de la centrale", "Central mode", "Modalità della centrale");
        public static string S_Question43 => T("Début", "Start", "Inizio");
        public static string S_Question44 => T("Fin", "End", "Fine");
        /// <summary>
        /// S_Question45 to S_Question48 label four intervals numbered 1 to 4 and only differ by
        /// that number.
        /// </summary>
        public static string S_Question45 => T("Tranche 1", "Interval 1", "Intervallo 1");
        public static string S_Question46 => T("Tranche 2", "Interval 2", "Intervallo 2");
        public static string S_Question47 => T("Tranche 3", "Interval 3", "Intervallo 3");
        public static string S_Question48 => T("Tranche 4", "Interval 4", "Intervallo 4");
        public static string S_Question49 => T("Effacer l'historique", "Clear the history", "Cancella lo storico");
        public static string S_Question50 => T("Plage utilisée par un groupe : elle reste active", "Time slot used by a group: it stays enabled", "Fascia usata da un gruppo: resta attiva");
        public static string S_Question51 => T("Nom exact non trouvé : utilisateur le plus proche affiché", "Exact name not found: closest user shown", "Nome esatto non trovato: mostrato l'utente più vicino");
        public static string S_Question52 => T("Horaires d'ouverture", "Opening hours", "Orari di apertura");
        public static string S_Question53 => T("Ajouter un jour", "Add a day", "Aggiungi un giorno");
        public static string S_Question55 => T("Période", "Period", "Periodo");
        public static string S_Question56 => T("Appeler", "Call", "Chiama");
        public static string S_Question57 => T("Présentez le badge", "Present the badge", "Avvicinare il badge");
        public static string S_Question58 => T("Masquer le mot de passe", "Hide the password", "Nascondi la password");
        public static string S_Question59 => T("Aucun badge lu", "No badge read", "Nessun badge letto");
        public static string S_Question60 => T("En cours...", "In progress...", "In corso...");
        /// <summary>
        /// The progress texts from here to S_Question63 end with three dots in every language.
        /// </summary>
        public static string S_Question61 => T("Tri des utilisateurs...", "Sorting the users...", "Ordinamento degli utenti...");
        public static string S_Question62 => T("Vérification du fichier...", "Checking the file...", "Verifica del file...");
        public static string S_Question63 => T("Chargement dans la centrale...", "Loading into the central...", "Caricamento nella centrale...");
        /// <summary>
        /// The same text in all three languages. T is still called so every message goes through
        /// one path.
        /// </summary>
        public static string S_Question64 => T("Anti-passback", "Anti-passback", "Anti-passback");
        public static string S_Question65 => T("Télécommandes cryptées", "Encrypted remotes", "Telecomandi criptati");
        public static string S_Question66 => T("Lundi - Vendredi", "Monday - Friday", "Lunedì - Venerdì");
        public static string S_Question67 => T("Remettre tous les utilisateurs en état mixte (anti-passback) ?", "Set all users to mixed state (anti-passback)?", "Riportare tutti gli utenti allo stato misto (anti-passback)?");
        public static string S_Question68 => T("Etat mixte anti-passback", "Anti-passback mixed state", "Stato misto anti-passback");
        public static string S_Question69 => T("Heure d'été automatique", "Automatic summer time", "Ora legale automatica");
        public static string S_Question71 => T("Comptes smartphone", "Phone accounts", "Account smartphone");
        public static string S_Question73 => T("Version", "Version", "Versione");
        public static string S_Question74 => T("Notice du matériel", "Hardware manual", "Manuale dell'hardware");
        public static string S_Question75 => T("Notice de l'application", "App manual", "Manuale dell'app");
        public static string S_Question76 => T("Sauvegarder l'historique dans le fichier", "Save the history to the file", "Salvare lo storico nel file");
        public static string S_Question78 => T("Sauvegarder la configuration complète dans le fichier", "Save the full configuration to the file", "Salvare la configurazione completa nel file");
        /// <summary>
        /// From here to S_Question83 the texts are lower-case fragments, unlike the sentence-case
        /// messages around them. They suit being placed after a prefix such as S_Question13.
        /// </summary>
        public static string S_Question79 => T("groupe déjà utilisé", "group already in use", "gruppo già in uso");
        public static string S_Question80 => T("erreur inconnue", "unknown error", "errore sconosciuto");
        public static string S_Question81 => T("mémoire pleine", "memory full", "memoria piena");
        public static string S_Question82 => T("espace insuffisant", "not enough space", "spazio insufficiente");
        public static string S_Question83 => T("utilisateur déjà existant", "user already exists", "utente già esistente");
        /// <summary>
        /// Header row of a semicolon-separated file with five columns, identical in count across
        /// the three languages. It already ends with CR LF, so a writer that adds its own line
        /// break produces an empty line after the header.
        /// </summary>
        public static string S_Question84 => T("Date;Identifiant;Canal;Relais;Evénement\r\n", "Date;ID;Channel;Relay;Event\r\n", "Data;ID;Canale;Relè;Evento\r\n");
        public static string S_Question85 => T("Quitter l'application", "Quit the application", "Uscire dall'applicazione");
        // ligne d'en-tete du fichier utilisateurs : commence par '#' pour etre ignoree au chargement
        public static string S_Question86 => T("#NOM;PRENOM;ID;SYNCHRO;CODE TOURNANT;ANTIPASSBACK;COPIE;GROUPE;VALIDITE;PERMANENT", "#NAME;FIRST NAME;ID;SYNC;ROLLING CODE;ANTI-PASSBACK;COPY;GROUP;VALIDITY;PERMANENT", "#COGNOME;NOME;ID;SINCRO;CODICE VARIABILE;ANTIPASSBACK;COPIA;GRUPPO;VALIDITA;PERMANENTE");
        /// <summary>
        /// A waiting message, distinct from the shorter S_Question60 progress text.
        /// </summary>
        public static string S_Question87 => T("Opération en cours, veuillez patienter", "Operation in progress, please wait", "Operazione in corso, attendere");
        public static string S_Question88 => T("Autorisez l'accès au stockage", "Allow access to the storage", "Consentire l'accesso alla memoria");
        public static string S_Question89 => T("Activez la localisation", "Turn on location", "Attiva la localizzazione");
        /// <summary>
        /// Asks for a second press of Back before quitting. It sits alongside S_Question85, the
        /// explicit quit label.
        /// </summary>
        public static string S_Question90 => T("Appuyez encore sur Retour pour quitter", "Press Back again to quit", "Premere di nuovo Indietro per uscire");
        public static string S_Question91 => T("Accès au stockage non autorisé", "Storage access not allowed", "Accesso alla memoria non consentito");
        public static string S_Question97 => T("La centrale a refusé les jours", "The central refused the days", "La centrale ha rifiutato i giorni");
        public static string S_Question98 => T("Enregistrer les jours dans la centrale ?", "Save the days in the central?", "Salvare i giorni nella centrale?");
        public static string S_Question99 => T("Etat des entrées", "Input status", "Stato degli ingressi");
        #endregion

        #region Tableaux et listes (taille et ordre fixes : les index en dependent)
        // [0] aucun, canaux 1..4 (octets 1,2,4,8), lecteurs 1 et 2 (octets 16, 32)
        public static string[] S_CanauxUtilisateurs => T(new[] { "Aucun", "Canal 1", "Canal 2", "Canal 3", "Canal 4", "Lecteur 1", "Lecteur 2" }, new[] { "None", "Channel 1", "Channel 2", "Channel 3", "Channel 4", "Reader 1", "Reader 2" }, new[] { "Nessuno", "Canale 1", "Canale 2", "Canale 3", "Canale 4", "Lettore 1", "Lettore 2" });
        /// <summary>
        /// Numeros with a translated prefix; in English this gives "Relay 1" to "Relay 4". The
        /// count of 4 is written here, not read from a constant, and each read builds a new array.
        /// </summary>
        public static string[] NomRelai => Numeros(T("Relais ", "Relay ", "Relè "), 4);
        // E_ModeM2000 : AUTONOME, MASTER, SLAVE
        public static string[] ModeCentraleString => T(new[] { "Autonome", "Maître", "Esclave" }, new[] { "Standalone", "Master", "Slave" }, new[] { "Autonoma", "Master", "Slave" });
        // [0] MONOSTABLE, [1] BISTABLE, [2] TEMPORISE
        public static string[] S_ModeRelais => T(new[] { "Monostable", "Bistable", "Temporisé" }, new[] { "Monostable", "Bistable", "Timed" }, new[] { "Monostabile", "Bistabile", "Temporizzato" });
        // E_TypeIdentifiant : BADGE, EMETTEUR, BADGE_EMETTEUR
        public static string[] S_TypeGroupString => T(new[] { "Badge", "Télécommande", "Badge + télécommande" }, new[] { "Badge", "Remote", "Badge + remote" }, new[] { "Badge", "Telecomando", "Badge + telecomando" });
        // E_modeAffPlage : INDEPENDENT, SEMAINE_COURTE, SEMAINE_LONGUE
        public static string[] S_ModeAffichagePlageHoraireAllString => T(new[] { "Jour par jour", "Lun-Ven, Sam, Dim", "Lun-Jeu, Ven, Sam, Dim" }, new[] { "Day by day", "Mon-Fri, Sat, Sun", "Mon-Thu, Fri, Sat, Sun" }, new[] { "Giorno per giorno", "Lun-Ven, Sab, Dom", "Lun-Gio, Ven, Sab, Dom" });
        /// <summary>
        /// A single-entry array in each language. The English entry has parentheses while the
        /// French and Italian entries do not.
        /// </summary>
        public static string[] S_ModeAffichagePlageHoraireString => T(new[] { "complète" }, new[] { "(full)" }, new[] { "completo" });
        // [0] toujours (255), [1] jamais (0)
        public static string[] ChoixPlageHoraireFixeString => T(new[] { "Toujours", "Jamais" }, new[] { "Always", "Never" }, new[] { "Sempre", "Mai" });
        // droits des sessions, bits 0..5
        public static string[] S_Question72 => T(new[] { "Utilisateurs", "Sauvegarde", "Historique", "Commandes", "Plages horaires", "Groupes" }, new[] { "Users", "Backup", "History", "Commands", "Time slots", "Groups" }, new[] { "Utenti", "Backup", "Storico", "Comandi", "Fasce orarie", "Gruppi" });
        // etat anti-passback de l'utilisateur (recyclant 0, 1, 2)
        public static string[] S_Question77 => T(new[] { "Mixte", "Entré", "Sorti" }, new[] { "Mixed", "In", "Out" }, new[] { "Misto", "Dentro", "Fuori" });
        // etapes du chargement d'une sauvegarde complete
        public static string[] S_Question39 => T(new[] { "Configuration générale", "Relais", "Jours fériés", "Jours spéciaux", "Périodes fériées", "Périodes spéciales", "Plages horaires", "Groupes", "Utilisateurs" }, new[] { "General configuration", "Relays", "Public holidays", "Special days", "Holiday periods", "Special periods", "Time slots", "Groups", "Users" }, new[] { "Configurazione generale", "Relè", "Giorni festivi", "Giorni speciali", "Periodi festivi", "Periodi speciali", "Fasce orarie", "Gruppi", "Utenti" });
        /// <summary>
        /// Hours "00" to "23". Index i holds i padded to two digits, so a chosen index is the hour
        /// itself; for example, index 7 is "07". The same list is returned in every language.
        /// </summary>
        public static string[] S_RelayTempHH => Enumerable.Range(0, 24).Select(i => i.ToString("00")).ToArray();
        /// <summary>
        /// Sixty entries, "00" to "59", for minutes or seconds. The index equals the value, so
        /// index 45 is "45".
        /// </summary>
        public static string[] S_RelayTempMMSS => Enumerable.Range(0, 60).Select(i => i.ToString("00")).ToArray();
        /// <summary>
        /// Seven day names starting with Monday, so index 0 is Monday and index 6 is Sunday. ToList
        /// copies the chosen array into a new list on each read, so adding or removing items
        /// changes only the caller's list.
        /// </summary>
        public static List<string> jourSemaine => T(new[] { "Lundi", "Mardi", "Mercredi", "Jeudi", "Vendredi", "Samedi", "Dimanche" }, new[] { "Monday", "Tuesday", "Wednesday", "Thursday", "Friday", "Saturday", "Sunday" }, new[] { "Lunedì", "Martedì", "Mercoledì", "Giovedì", "Venerdì", "Sabato", "Domenica" }).ToList();
        /// <summary>
        /// Three rows: weekdays grouped together, then Saturday, then Sunday. This matches the
        /// second label of S_ModeAffichagePlageHoraireAllString.
        /// </summary>
        public static List<string> jourSemaineCourte => T(new[] { "Lundi - Vendredi", "Samedi", "Dimanche" }, new[] { "Monday - Friday", "Saturday", "Sunday" }, new[] { "Lunedì - Venerdì", "Sabato", "Domenica" }).ToList();
        /// <summary>
        /// Four rows: Monday to Thursday, Friday, Saturday, Sunday. This matches the third label of
        /// S_ModeAffichagePlageHoraireAllString, while the seven-row jourSemaine matches the first.
        /// </summary>
        public static List<string> jourSemaineLongue => T(new[] { "Lundi - Jeudi", "Vendredi", "Samedi", "Dimanche" }, new[] { "Monday - Thursday", "Friday", "Saturday", "Sunday" }, new[] { "Lunedì - Giovedì", "Venerdì", "Sabato", "Domenica" }).ToList();
        // un texte par code ConstEvenement.Event 0x00..0x20, dans l'ordre des codes
        public static string[] S_EvenementsMessage => T(
            new[] { "Début de journée", "Télécommande valide", "Programmation relais (badge maître)", "Programmation télécommande (badge maître)", "Télécommande non valide",
                "Utilisateur supprimé", "Badge valide", "Badge non valide", "Télécommande anti-passback", "Télécommande copiée", "Entrée radio désactivée",
                "Défaut code tournant", "Alarme entrée", "Télécommande hors horaire", "Télécommande hors date", "Relais hors horaire", "Badge hors horaire",
                "Badge hors date", "Groupe désactivé", "Relais désactivé", "Utilisateur inexistant", "Ouverture bouton poussoir", "Programmation badge (bouton)",
                "Ouverture forcée Bluetooth", "Validation badge refusée", "Télécommande anti-passtime", "Badge anti-passtime", "Badge anti-passback",
                "Télécommande hors lieu", "Badge hors lieu", "Démarrage de la centrale", "Entrée badge désactivée", "Connexion smartphone" },
            new[] { "Start of day", "Valid remote", "Relay programming (master badge)", "Remote programming (master badge)", "Invalid remote",
                "User deleted", "Valid badge", "Invalid badge", "Remote anti-passback", "Copied remote", "Radio input disabled",
                "Rolling code fault", "Input alarm", "Remote out of hours", "Remote out of date", "Relay out of hours", "Badge out of hours",
                "Badge out of date", "Group disabled", "Relay disabled", "Unknown user", "Push button opening", "Badge programming (button)",
                "Bluetooth forced opening", "Badge validation refused", "Remote anti-passtime", "Badge anti-passtime", "Badge anti-passback",
                "Remote out of place", "Badge out of place", "Central start-up", "Badge input disabled", "Smartphone connection" },
            new[] { "Inizio giornata", "Telecomando valido", "Programmazione relè (badge master)", "Programmazione telecomando (badge master)", "Telecomando non valido",
                "Utente eliminato", "Badge valido", "Badge non valido", "Telecomando anti-passback", "Telecomando copiato", "Ingresso radio disabilitato",
                "Errore codice variabile", "Allarme ingresso", "Telecomando fuori orario", "Telecomando fuori data", "Relè fuori orario", "Badge fuori orario",
                "Badge fuori data", "Gruppo disabilitato", "Relè disabilitato", "Utente inesistente", "Apertura da pulsante", "Programmazione badge (pulsante)",
                "Apertura forzata Bluetooth", "Convalida badge rifiutata", "Telecomando anti-passtime", "Badge anti-passtime", "Badge anti-passback",
                "Telecomando fuori luogo", "Badge fuori luogo", "Avvio della centrale", "Ingresso badge disabilitato", "Connessione smartphone" });
        #endregion
    }
}
