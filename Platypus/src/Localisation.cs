/*
 * Holds every piece of on-screen text as a public static string, fills all of them for one of five
 * languages, and maps character codes to frames of a glyph sheet for drawing. Init calls
 * SetLanguageFromXbox, which reads the current culture's two-letter language code and passes the
 * matching Languages value to setLanguage. That method records the value in currentLanguage and
 * overwrites every text field in one switch branch. The fields are shared, mutable state that
 * other code reads directly, so they stay null until Init or SetLanguageFromXbox has run once.
 * GetCharacter does not touch the language state; it only turns one code into drawing parameters
 * through its out values.
 */
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Audio;
namespace Platypus
{
    /// <summary>
    /// Every member is static, so the class works as one global text table whose contents change in
    /// place whenever a language is set.
    /// </summary>
    class Localisation
    {
        /// <summary>
        /// Members take the default values 0 to 4 in this order, so English is 0. English is
        /// therefore also the value currentLanguage holds before any language has been set.
        /// </summary>
        public enum Languages {English, French, Italian, German, Spanish};

        /// <summary>
        /// Kept by hand equal to the number of Languages members, which is five. It is not derived
        /// from the enum, so adding a language means changing both this constant and the enum.
        /// </summary>
        public const int TotalLanguages = 5;

       

        /// <summary>
        /// Each ms field is assigned by setLanguage, so its text is whatever the last language set
        /// put there, and it is null before the first call. The text is upper case throughout,
        /// which matches GetCharacter: lower-case letters match none of its tests and get only the
        /// default frame 0.
        /// </summary>
        public static string msErrorMessage;
        public static string msMusicProvidedBy;
        /// <summary>
        /// Three pages of up to four lines each, named P1 to P3 and L1 to L4. A language that needs
        /// fewer lines sets the spare ones to null rather than to empty text. For example, Spanish
        /// fills only two lines of page one, and most languages leave L4 of pages one and two null.
        /// </summary>
        public static string msBuyMeP1L1;
        public static string msBuyMeP1L2;
        public static string msBuyMeP1L3;
        public static string msBuyMeP1L4;
        public static string msBuyMeP2L1;
        public static string msBuyMeP2L2;
        public static string msBuyMeP2L3;
        public static string msBuyMeP2L4;
        public static string msBuyMeP3L1;
        public static string msBuyMeP3L2;
        public static string msBuyMeP3L3;
        public static string msBuyMeP3L4;
        /// <summary>
        /// Shorter in French ("CHOISIR PÉRIPH") than in the other languages, so the length of a
        /// translated label is not fixed by its English form.
        /// </summary>
        public static string msSelectStorageDevice;
        public static string msExtras;
        public static string msSoundFX;
        public static string msSoundFXOff;
        public static string msCredits;
        public static string msPressFire;
        public static string msToJoin;
        public static string msCollect;
        public static string msThese;
        public static string msSelect;
        public static string msBack;
        public static string msMusic;
        public static string msMusicOff;

        public static string msDisplay;
        /// <summary>
        /// Holds the current language's own label, e.g. LANGUAGE: ENGLISH in English or LANGUE:
        /// FRANÇAIS in French, despite the name.
        /// </summary>
        public static string msLanguageEng;

        public static string msSelectStartingLevel;
        /// <summary>
        /// Exactly four messages in every language, each starting with a space, and the fourth also
        /// ending with one. Positions must line up across languages: index 3 is the mines warning
        /// in all five branches.
        /// </summary>
        public static string[] msMess;
        /// <summary>
        /// One long single-line credits text with wide runs of spaces between entries and a long
        /// tail of spaces at the end.
        /// </summary>
        public static string msScroller;
        public static string msHallOfFame;


        /// <summary>
        /// Holds the phrase that msCollect and msThese hold as two separate words. Spanish differs:
        /// msCollect is a single space and the whole phrase sits in both msThese and
        /// msCollectThese.
        /// </summary>
        public static string msCollectThese;
        public static string msWideShot;
        public static string msAutoFire;
        public static string msSonicPulse;
        public static string msRockets;
        public static string msLightning;
        public static string msWeaponPods;
        /// <summary>
        /// The point values are literal digits in the text, repeated in each language's branch with
        /// only the word for points translated.
        /// </summary>
        public static string ms150Points;
        public static string ms250Points;
        public static string ms500Points;
        public static string ms100Points;
        public static string msPointsDoubler;
        public static string msContinue;
        public static string msGameOver;
        public static string msTheEnd;
        /// <summary>
        /// msLevel and msArea, like msBonus, msPerfectBonus and msFreeTrial, end with a space in
        /// every language, so text placed straight after them stays separated.
        /// </summary>
        public static string msLevel;
        public static string msArea;

        public static string msEvaluation;
        public static string msPrimaryTargets;
        public static string msSecondaryCraft;
        public static string msOverallSuccess;
        /// <summary>
        /// msNoBonus1 always has two leading spaces and msNoBonus2 one, in every language; apart
        /// from that padding the two hold the same words.
        /// </summary>
        public static string msNoBonus1;
        public static string msNoBonus2;
        public static string msBonus;
        public static string msPerfectBonus;
        public static string msSpecialBonus;


        public static string msDemoCompleted;
        public static string msLevelComplete;
        public static string msMissionComplete;
        public static string msBonus1Credit;
        public static string msFreeTrial;
        public static string msCongratulations;
        public static string msYouHaveAHighScore;
        public static string msPleaseEnterYourName;


        public static string msDifficultyEasy;
        public static string msDifficultyNormal;
        public static string msDifficultyHard;

        public static string msStartGame;
        public static string msOptions;
        public static string msExit;

        /// <summary>
        /// Answers for the exit question shown with msExit; every language keeps the two short
        /// enough to sit side by side.
        /// </summary>
        public static string msExitYes;
        public static string msExitNo;

        public static string msPaused;

        public static string msPressBackToQuit;
        public static string msStartToContinue;
        
        /// <summary>
        /// Choices for the purchase prompt. Italian gives msMaybeLater the same text as msExit.
        /// </summary>
        public static string msBuyNow;
        public static string msMaybeLater;



        
        



        /// <summary>
        /// Last language passed to setLanguage. It reads English (0) before then, even though every
        /// text field is still null at that point.
        /// </summary>
        static Languages currentLanguage;

        /// <summary>
        /// Has to run before any text field is read, because nothing else in the class assigns them
        /// apart from a direct call to SetLanguageFromXbox.
        /// </summary>
        public static void Init()
        {
            // Set language by Xbox setting
            SetLanguageFromXbox();
        }

        /// <summary>
        /// Read-only. The only way to change it from outside is SetLanguageFromXbox, because
        /// setLanguage is private.
        /// </summary>
        public static Languages Language
        {
            get { return currentLanguage; }
        }

        /// <summary>
        /// Public, so it can be called again later to re-read the culture. Each call rewrites every
        /// text field and allocates a new msMess array.
        /// </summary>
        public static void SetLanguageFromXbox()
        {

             // CurrentCulture is the culture of the calling thread, so the result follows whatever
             // that thread's culture is at the moment of the call.
             System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;

            
            // Only the two-letter language part is compared, so the region is ignored: fr-CA and
            // fr-FR both give French, and an unlisted code such as pt falls to default and gives
            // English.
            switch (culture.TwoLetterISOLanguageName)
            {
                case "fr":
                    setLanguage(Languages.French);
                    break;

                case "it":
                    setLanguage(Languages.Italian);
                    break;

                case "de":
                    setLanguage(Languages.German);
                    break;

                case "es":

                    setLanguage(Languages.Spanish);
                    break;

                // English has no case of its own. It is reached through default here and again
                // through the default branch in setLanguage.
                default:
                    setLanguage(Languages.English);
                    break;
            }
           

        }

        /// <summary>
        /// Records the language first, then assigns the text fields from the branch for that
        /// language, so after it returns the fields that branch sets all belong to one language.
        /// </summary>
        private static void setLanguage(Languages language)
        {
            currentLanguage = language;

            // English is handled by default, which is written first. Case order does not affect
            // matching in C#, and any value outside the enum, such as a cast integer, also lands
            // in default and gets English text.
            switch (language)
            {

                default:
                    msErrorMessage = "UNABLE TO PURCHASE ON THIS ACCOUNT";

                    msExtras = "EXTRAS";
                    msMusicProvidedBy = "MUSIC PROVIDED BY";
                    msBuyMeP1L1 = "THE ACCLAIMED AND THOROUGHLY";
                    msBuyMeP1L2 = "ADDICTIVE CLAYMATION SHOOTER";
                    msBuyMeP1L3 = "COMES TO THE XBOX360";
                    msBuyMeP1L4 = null;
                    msBuyMeP2L1 = "FIGHT YOUR WAY THROUGH 20 STAGES";
                    msBuyMeP2L2 = "OF INTENSE ACTION, EITHER SOLO";
                    msBuyMeP2L3 = "OR COOPERATIVELY WITH A FRIEND";
                    msBuyMeP2L4 = null;
                    msBuyMeP3L1 = "COUNTLESS ENEMIES AND END OF LEVEL BOSSES TO BEAT,";
                    msBuyMeP3L2 = "PLUS LOADS OF BONUS PICKUPS AND OTHER TREASURES";
                    msBuyMeP3L3 = "TO HELP YOU ON YOUR WAY";
                    msBuyMeP3L4 = null;
                    msSelectStorageDevice = "SELECT STORAGE DEVICE";
                    msSoundFX = "SOUND FX:";
                    msSoundFXOff = "SOUND FX: OFF";
                    msCredits = "CREDITS:";
                    msPressFire = "PRESS FIRE";
                    msToJoin = "TO JOIN";
                    msCollect = "COLLECT";
                    msThese = "THESE!";
                    msSelect = "SELECT";
                    msBack = "BACK";
                    msMusic = "MUSIC:";
                    msMusicOff = "MUSIC: OFF";
                    msDisplay = "DISPLAY:";
                    msLanguageEng = "LANGUAGE: ENGLISH";
                    msSelectStartingLevel = "SELECT STARTING LEVEL";
                    // A fresh array on each call, so a reference to msMess taken under an earlier
                    // language keeps the old text.
                    msMess = new string[]
            {
                " SPECIAL BONUS FOR PASSIVE RESISTANCE!",
                " SHOOT THE STAR TO CHANGE WEAPON...",
                " SHOOT THE CRATES FOR YOUR REWARD!",
                " DANGER! MINES "
            };
                    // Only the English and German credits include the additional programming and
                    // project manager entries; the French, Italian and Spanish texts list fewer
                    // entries.
                    msScroller = "   DESIGN, PROGRAMMING & GRAPHICS BY ALEX MORROW.      ADDITIONAL PROGRAMMING BY SAM TRENT.       MUSIC BY LEE HARTLEY.      PROJECT MANAGER: DANA PRICE.      XBOX 360 VERSION BY BRIGHTFOLD STUDIO:      CODE: ROBIN CALE.      PRODUCTION: JORDAN VALE.      PLATYPUS LICENSE * VALRANIA.                                            ";
                    msHallOfFame = "HALL OF FAME";



                    msCollectThese = "COLLECT THESE!";
                    msWideShot = "WIDE SHOT";
                    msAutoFire = "AUTOFIRE";
                    msSonicPulse = "SONIC PULSE";
                    msRockets = "ROCKETS";
                    msLightning = "LIGHTNING";
                    msWeaponPods = "WEAPON PODS";
                    ms150Points = "150 POINTS";
                    ms250Points = "250 POINTS";
                    ms500Points = "500 POINTS";
                    ms100Points = "100 POINTS";
                    msPointsDoubler = "POINTS DOUBLER";
                    msContinue = "CONTINUE?";
                    msGameOver = "GAME OVER";
                    msTheEnd = "THE END";
                    msLevel = "LEVEL ";
                    msArea = "AREA ";

                    msEvaluation = "EVALUATION";
                    msPrimaryTargets = "PRIMARY TARGETS:";
                    msSecondaryCraft = "SECONDARY CRAFT:";
                    msOverallSuccess = "OVERALL SUCCESS:";
                    msNoBonus1 = "  NO BONUS";
                    msNoBonus2 = " NO BONUS";
                    msBonus = "BONUS ";
                    msPerfectBonus = "PERFECT! BONUS ";
                    msSpecialBonus = "SPECIAL BONUS AWARDED!";


                    msDemoCompleted = "DEMO COMPLETED!";
                    msLevelComplete = "LEVEL COMPLETE!";
                    msMissionComplete = "MISSION COMPLETE!";
                    msBonus1Credit = "BONUS: 1 CREDIT";
                    msFreeTrial = "FREE TRIAL ";
                    msCongratulations = "CONGRATULATIONS!";
                    msYouHaveAHighScore = "YOU HAVE A HIGH SCORE.";
                    msPleaseEnterYourName = "PLEASE ENTER YOUR NAME:";


                    msDifficultyEasy = "DIFFICULTY: EASY";
                    msDifficultyNormal = "DIFFICULTY: NORMAL";
                    msDifficultyHard = "DIFFICULTY: HARD";

                    msStartGame = "START GAME";
                    msOptions = "OPTIONS";
                    msExit = "EXIT";

                    msExitYes = "YES";
                    msExitNo = "NO";

                    msPaused = "PAUSED";

                    msPressBackToQuit = "PRESS BACK TO QUIT";
                    msStartToContinue = "START TO CONTINUE";

                    msBuyNow = "BUY NOW";
                    msMaybeLater = "MAYBE LATER";


                    // Each branch ends in break because C# does not allow falling from one
                    // non-empty case into the next.
                    break;

                // Each language branch has to assign the same set of fields as the default branch.
                // A field left out keeps the text of the previously set language, or stays null if
                // this is the first call.
                case Languages.French:

                    msErrorMessage = "CET UTILISATEUR NE PEUT PAS ACHETER";

                    msExtras = "SUPPLÉMENTAIRE";
                    // Every non-English branch sets msMusicProvidedBy to an empty string, not to
                    // null.
                    msMusicProvidedBy = "";
                    msBuyMeP1L1 = "UN JEUX DE TIR TRÈS APPLAUDI ET";
                    msBuyMeP1L2 = "QUI REND RAPIDEMENT DÉPENDANT";
                    msBuyMeP1L3 = "EST ARRIVÉ SUR XBOX360";
                    msBuyMeP1L4 = null;
                    msBuyMeP2L1 = "20 NIVEAUX DE COMBAT ET D´ACTION";
                    msBuyMeP2L2 = "INTENSE, AVEC ALTERNATIVE: UN OU";
                    msBuyMeP2L3 = "DEUX JOUEURS";
                    msBuyMeP2L4 = null;
                    msBuyMeP3L1 = "D´INNOMBRABLE ENNEMIES AINSI QU UN CHEF Á ABBATRE";
                    msBuyMeP3L2 = "EN STAGE FINAL. DÉCOUVREZ DIVERSES PRIMES ET";
                    msBuyMeP3L3 = "SURPRISES QUI VOUS AIDERONT Á TRAVERSER LES";
                    msBuyMeP3L4 = "DIFFÉRENTS NIVEAUX";
                    msSelectStorageDevice = "CHOISIR PÉRIPH";
                    msSoundFX = "EFFETS SONORES:";
                    msSoundFXOff = "EFFETS SONORES: NON";
                    msCredits = "CREDITS:";
                    // The middle operand is a char holding a double quote. String concatenation
                    // appends it as text, so the result has a double quote before FEUX and an
                    // apostrophe after it. GetCharacter maps code 34 to frame 43 and the
                    // apostrophe, 39, to frame 44.
                    msPressFire = "APPUYEZ SUR " + '"' + "FEUX'";
                    msToJoin = "POUR PARTICIPER";
                    msCollect = "RECUPEREZ";
                    msThese = "CEUX-CI!";
                    msSelect = "CHOISIR";
                    msBack = "RETOURNER";
                    msMusic = "MUSIQUE:";
                    msMusicOff = "MUSIQUE: OFF";
                    msDisplay = "AFFICHEZ:";
                    msLanguageEng = "LANGUE: FRANÇAIS";
                    msSelectStartingLevel = "CHOISISSEZ NIVEAU DE DEPART";
                    msMess = new string[]
            {
                " PRIME SPECIALE POUR RESISTANCE PASSIVE!",
                " ABATTEZ L'ETOILE POUR CHANGER D'ARME...",
                " TIREZ SUR LES CAISSES POUR VOTRE RECOMPENSE!",
                " ATTENTION! MINES "
            };
                    msScroller = "   CONCEPTION, PROGRAMMATION ET INFOGRAPHIE DE ALEX MORROW.      MUSIQUE ET BRUITAGE DE LEE HARTLEY.      XBOX 360 VERSION BY BRIGHTFOLD STUDIO:      CODE: ROBIN CALE.      PRODUCTION: JORDAN VALE.      PLATYPUS LICENSE * VALRANIA.                                            ";
                    msHallOfFame = "PANTHEON";



                    msCollectThese = "RECUPEREZ CEUX-CI!";
                    msWideShot = "TIR A COTE";
                    msAutoFire = "FEU AUTOMATIQUE";
                    msSonicPulse = "IMPULSION SONIQUE";
                    msRockets = "FUSEES";
                    msLightning = "ECLAIRS";
                    msWeaponPods = "NACELLE A ARMES";
                    ms150Points = "150 POINTS";
                    ms250Points = "250 POINTS";
                    ms500Points = "500 POINTS";
                    ms100Points = "100 POINTS";
                    msPointsDoubler = "DOUBLE POINTS";
                    msContinue = "CONTINUEZ?";
                    msGameOver = "PARTIE TERMINEE";
                    msTheEnd = "FIN DE PARTIE";
                    msLevel = "NIVEAU ";
                    msArea = "SECTEUR ";

                    msEvaluation = "EVALUATION";
                    msPrimaryTargets = "BUTS PRINCIPAUX:";
                    msSecondaryCraft = "ENGIN SECONDAIRE:";
                    msOverallSuccess = "TAUX DE REUSSITE:";
                    msNoBonus1 = "  PAS DE PRIME";
                    msNoBonus2 = " PAS DE PRIME";
                    msBonus = "PRIME ";
                    msPerfectBonus = "PERFECT! BONUS ";
                    msSpecialBonus = "PRIME SPECIALE ACCORDEE!";

                    msDemoCompleted = "DEMONSTRATION ACCOMPLIE!";
                    msLevelComplete = "NIVEAU ACCOMPLI!";
                    msMissionComplete = "MISSION ACCOMPLIE!";
                    msBonus1Credit = "PRIME: 1 CREDIT";
                    msFreeTrial = "ESSAIE GRATUIT ";
                    msCongratulations = "FELICITATIONS!";
                    msYouHaveAHighScore = "VOUS AVEZ UN BON SCORE.";
                    msPleaseEnterYourName = "VEUILLEZ ECRIRE VOTRE NOM:";

                    msDifficultyEasy = "DIFFICULTÉ: FACILE";
                    msDifficultyNormal = "DIFFICULTÉ: NORMAL";
                    msDifficultyHard = "DIFFICULTÉ: DIFFICILE";

                    msStartGame = "JOUER AU JEU";
                    msOptions = "FAITES UN CHOIX";
                    msExit = "QUITTER LE JEU";

                    msExitYes = "OUI";
                    msExitNo = "NON";

                    msPaused = "PAUSE";

                    msPressBackToQuit = "APPUYEZ SUR RETOUR POUR ABANDONNER";
                    msStartToContinue = "APPUYER SUR COMMENCER POUR CONTINUER";

                    msBuyNow = "ACHAT";
                    msMaybeLater = "CONTINUEZ";
                    break;


                // Italian uses three lines on page one and all four on pages two and three, so
                // P1L4 is its only null BuyMe line.
                case Languages.Italian:
                    msErrorMessage = "QUESTO UTENTE NON PUÒ COMPRARE";

                    msExtras = "SUPPLEMENTI";
                    msMusicProvidedBy = "";

                    msBuyMeP1L1 = "L'ACCLAMATO E IRRESISTIBILE";
                    msBuyMeP1L2 = "SHOOTER DI PONGO ARRIVA";
                    msBuyMeP1L3 = "FINALMENTE SU XBOX360";
                    msBuyMeP1L4 = null;
                    msBuyMeP2L1 = "20 INTENSI LIVELLI PIENI DI";
                    msBuyMeP2L2 = "AZIONE CHE POTRAI PERCORRERE E";
                    msBuyMeP2L3 = "COMBATTERE DA SOLO O CON L' AIUTO";
                    // The longest of the fourth lines on page two. In every other language P2L4 is
                    // either null or, in Spanish, another filled line.
                    msBuyMeP2L4 = "DI UN TUO AMICO IN MODO COOPERATIVO";
                    msBuyMeP3L1 = "NEL TUO PERCORSO DOVRAI AFFRONTARE INFINITE ORDE";
                    msBuyMeP3L2 = "DI NEMICI E I CLASSICI BOSS DI FINE LIVELLO,";
                    msBuyMeP3L3 = "SCOPRENDO E RACCOGLIENDO BONUS, TESORI, NUOVE ARMI";
                    msBuyMeP3L4 = "CHE TI AIUTERANNO NEL CORSO DEI LIVELLI";
                    msSelectStorageDevice = "SELEZIONA PERIFERICA";
                    msSoundFX = "EFFETTI SONORI:";
                    msSoundFXOff = "EFFETTI SONORI: NO";
                    msCredits = "CREDITS:";
                    msPressFire = "PREMERE FUOCO";
                    msToJoin = "PER PARTECIPARE";
                    msCollect = "COLLEZIONA";
                    msThese = "QUESTI!";
                    msSelect = "SELEZIONA";
                    msBack = "INDIETRO";
                    msMusic = "MUSICA:";
                    msMusicOff = "MUSICA: NO";
                    msDisplay = "SCHERMO:";
                    msLanguageEng = "LINGUA: ITALIANO";
                    msSelectStartingLevel = "SELEZIONA LIVELLO INIZIALE";
                    msMess = new string[]
            {
                " BONUS SPECIALE PER RESISTENZA PASSIVA!",
                " COLPISCI LA STELLA PER CAMBIARE ARMA...",
                " COLPISCI LE SCATOLE PER FARE PUNTI!",
                " PERICOLO! MINE "
            };
                    msScroller = "   DISEGNO, PROGRAMMAZIONE E GRAFICA DI ALEX MORROW.      MUSICA & EFFETTI DI LEE HARTLEY.      XBOX 360 VERSION BY BRIGHTFOLD STUDIO:      CODE: ROBIN CALE.      PRODUCTION: JORDAN VALE.      PLATYPUS LICENSE * VALRANIA.                                            ";
                    msHallOfFame = "I MIGLIORI PUNTEGGI";



                    msCollectThese = "COLLEZIONA QUESTI!";
                    msWideShot = "FUOCO A RAGGIERA";
                    msAutoFire = "FUOCO AUTOMATICO";
                    msSonicPulse = "IMPULSO SONICO";
                    msRockets = "RAZZI";
                    msLightning = "FLASH";
                    msWeaponPods = "GLOBI";
                    ms150Points = "150 PUNTI";
                    ms250Points = "250 PUNTI";
                    ms500Points = "500 PUNTI";
                    ms100Points = "100 PUNTI";
                    msPointsDoubler = "DUPLICATORE PUNTI";
                    msContinue = "CONTINUARE?";
                    msGameOver = "FINE GIOCO";
                    msTheEnd = "LA FINE";
                    msLevel = "LIVELLO ";
                    msArea = "AREA ";
                    msEvaluation = "VALUTAZIONE";
                    msPrimaryTargets = "PRIMO OBIETTIVO:";
                    msSecondaryCraft = "SECONDO VEICOLO:";
                    msOverallSuccess = " VALORE GLOBALE:";
                    msNoBonus1 = "  NESSUN BONUS";
                    msNoBonus2 = " NESSUN BONUS";
                    msBonus = "BONUS ";
                    msPerfectBonus = "BONUS PERFETTO! ";
                    msSpecialBonus = "BONUS SPECIALE RAGGIUNTO!";



                    msDemoCompleted = "DEMO COMPLETATO!";
                    msLevelComplete = "LIVELLO COMPLETATO!";
                    msMissionComplete = "MISSIONE COMPLETATA!";
                    msBonus1Credit = "BONUS: UNO CREDITI";
                    msFreeTrial = "PROVA GRATUITA ";
                    msCongratulations = "CONGRATULAZIONI!";
                    msYouHaveAHighScore = "HAI REALIZZATO UN RECORD.";
                    msPleaseEnterYourName = "PREGO INSERISCI IL TUO NOME:";

                    msDifficultyEasy = "DIFFICOLTA: FACILE";
                    msDifficultyNormal = "DIFFICOLTA: NORMALE";
                    msDifficultyHard = "DIFFICOLTA: DIFFICILE";

                    msStartGame = "GIOCA";
                    msOptions = "PERSONALIZZA";
                    msExit = "USCITA";

                    msExitYes = "SI";
                    msExitNo = "NO";

                    msPaused = "IN PAUSA";

                    msPressBackToQuit = "PREMERE BACK PER USCIRE";
                    msStartToContinue = "START PER CONTINUARE";

                    msBuyNow = "ACQUISTO";
                    msMaybeLater = "USCITA";
                    break;


                // German assigns msSoundFX before msSelectStorageDevice, the reverse of the
                // earlier branches. Order inside a branch has no effect because each line is a
                // plain assignment.
                case Languages.German:

                    msErrorMessage = "KONTO NICHT ZUGELASSEN";

                    msExtras = "EXTRAS";
                    msMusicProvidedBy = "";

                    msBuyMeP1L1 = "DER BEKANNTE UND ABSOLUT";
                    // The trailing hyphen carries the word onto the next line. GetCharacter maps
                    // the hyphen, code 45, to frame 48.
                    msBuyMeP1L2 = "SÜCHTIGMACHENDE KNETGUMMI-";
                    msBuyMeP1L3 = "SHOOTER, JETZT AUF DER XBOX360";
                    msBuyMeP1L4 = null;
                    msBuyMeP2L1 = "KÄMPFE DICH DURCH 20 ABSCHNITTE";
                    msBuyMeP2L2 = "INTENSIVER ACTION, ENTWEDER";
                    msBuyMeP2L3 = "ALLEINE ODER MIT EINEM FREUND";
                    msBuyMeP2L4 = null;
                    msBuyMeP3L1 = "BESIEGE ZAHLLOSE FEINDE UND LEVEL-BOSSE";
                    msBuyMeP3L2 = "UND SAMMLE UNTERWEGS MASSENWEISE";
                    msBuyMeP3L3 = "BONI UND ANDERE SCHÄTZE AUF";
                    msBuyMeP3L4 = null;
                    msSoundFX = "AUDIOEFFEKTE:";
                    msSoundFXOff = "AUDIOEFFEKTE: AUS";
                    msSelectStorageDevice = "SPEICHERGERÄT AUSWÄHLEN";
                    // German uses its own word here, and msBonus1Credit below repeats that word
                    // instead of the English "CREDIT".
                    msCredits = "SPIELPUNKTE:";
                    msPressFire = "DRÜCKE FEUER";
                    msToJoin = "UM EINZUSTEIGEN";
                    msCollect = "SAMMLE";
                    msThese = "DIESE!";
                    msSelect = "AUSWÄHLEN";
                    msBack = "ZURÜCK";
                    msMusic = "MUSIK:";
                    msMusicOff = "MUSIK: AUS";
                    msDisplay = "BILDSCHIRM:";
                    msLanguageEng = "SPRACHE: DEUTSCH";
                    msSelectStartingLevel = "START-LEVEL AUSWÄHLEN";
                    msMess = new string[]
            {
                " EXTRA-BONUS FÜR PASSIVEN WIDERSTAND!",
                " SCHIESSE DEN STERN AB UM DIE WAFFE ZU WECHSELN...",
                " SCHIESSE DIE KISTEN AB FÜR DEINE BELOHNUNG!",
                " VORSICHT! MINEN "
            };
                    msScroller = "   DESIGN, PROGRAMMIERUNG & GRAFIK VON ALEX MORROW.      ZUSÄTZLICHE PROGRAMMIERUNG VON SAM TRENT.       MUSIK VON LEE HARTLEY.      PROJEKTLEITER: DANA PRICE.      XBOX 360 VERSION VON BRIGHTFOLD STUDIO:      CODE: ROBIN CALE.      PRODUZENT: JORDAN VALE.      PLATYPUS LIZENZ * VALRANIA.                                            ";
                    msHallOfFame = "RUHMESHALLE";



                    msCollectThese = "SAMMLE DIESE!";
                    msWideShot = "STREUSCHUSS";
                    msAutoFire = "AUTO-FEUER";
                    msSonicPulse = "SCHALLIMPULS";
                    msRockets = "RAKETEN";
                    msLightning = "BLITZ";
                    msWeaponPods = "WAFFENBEHÄLTER";
                    ms150Points = "150 PUNKTE";
                    ms250Points = "250 PUNKTE";
                    ms500Points = "500 PUNKTE";
                    ms100Points = "100 PUNKTE";
                    msPointsDoubler = "DOPPELTE PUNKTZAHL";
                    msContinue = "WEITER?";
                    msGameOver = "SPIEL BEENDET";
                    msTheEnd = "ENDE";
                    msLevel = "LEVEL ";
                    msArea = "BEREICH ";
                    msEvaluation = "BEWERTUNG";
                    msPrimaryTargets = "HAUPTZIELE:";
                    msSecondaryCraft = "NEBENZIELE:";
                    // Padded with four leading spaces, while the Italian text has one and the
                    // other languages none. The padding is part of the string itself.
                    msOverallSuccess = "    GESAMTERFOLG:";
                    msNoBonus1 = "  KEIN BONUS";
                    msNoBonus2 = " KEIN BONUS";
                    msBonus = "BONUS ";
                    msPerfectBonus = "PERFEKT! BONUS ";
                    msSpecialBonus = "EXTRA-BONUS VERDIENT!";

                    msDemoCompleted = "DEMO ABGESCHLOSSEN!";
                    msLevelComplete = "LEVEL ABGESCHLOSSEN!";
                    msMissionComplete = "MISSION ABGESCHLOSSEN!";
                    msBonus1Credit = "BONUS: 1 SPIELPUNKT";
                    msFreeTrial = "TESTSPIEL ";
                    msCongratulations = "GLÜCKWUNSCH!";
                    msYouHaveAHighScore = "SIE HABEN EINE HÖCHSTPUNKTZAHL";
                    msPleaseEnterYourName = "BITTE NAMEN EINGEBEN:";

                    msDifficultyEasy = "SCHWIERIGKEIT: LEICHT";
                    msDifficultyNormal = "SCHWIERIGKEIT: NORMAL";
                    msDifficultyHard = "SCHWIERIGKEIT: SCHWER";

                    msStartGame = "SPIEL STARTEN";
                    msOptions = "OPTIONEN";
                    msExit = "BEENDEN";

                    msExitYes = "JA";
                    msExitNo = "NEIN";

                    msPaused = "PAUSE";

                    msPressBackToQuit = "DRÜCKE BACK UM ZU BEENDEN";
                    msStartToContinue = "DRÜCKE START UM FORTZUSETZEN";

                    msBuyNow = "JETZT KAUFEN";
                    msMaybeLater = "VIELLEICHT SPÄTER";
                    break;



                // Spanish text uses characters such as Ñ, Á, Ó and the inverted marks ¡ and ¿.
                // GetCharacter handles all of these in its third chain of cases.
                case Languages.Spanish:

                    msErrorMessage = "ESTE USUARIO NO PUEDE COMPRAR";

                    msExtras = "SUPLEMENTOS";
                    msMusicProvidedBy = "";

                    msBuyMeP1L1 = "EL ACLAMADO Y ADICTIVO SHOOTER";
                    msBuyMeP1L2 = "DE CLAYMATION, LLEGA A XBOX360";
                    // Page one fits in two lines here, so both L3 and L4 are null.
                    msBuyMeP1L3 = null;
                    msBuyMeP1L4 = null;
                    msBuyMeP2L1 = "JUGANDO SOLO O DE MANERA";
                    msBuyMeP2L2 = "COOPERATIVA CON UN AMIGO, ÁBRETE";
                    msBuyMeP2L3 = "PASO COMBATIENDO A LO LARGO DE";
                    msBuyMeP2L4 = "20 NIVELES REPLETOS DE ACCIÓN";
                    msBuyMeP3L1 = "MONTONES DE ENEMIGOS Y JEFES FINALES A LOS QUE";
                    msBuyMeP3L2 = "DERROTAR, ADEMÁS DE UNA GRAN VARIEDAD DE POWER UPS";
                    msBuyMeP3L3 = "Y TESOROS QUE TE AYUDARÁN EN TU CAMINO";
                    msBuyMeP3L4 = null;
                    msSoundFX = "EFECTOS SONOROS:";
                    msSoundFXOff = "EFECTOS SONOROS: NO";
                    msSelectStorageDevice = "ELEGIR DISPOSITIVO";
                    msCredits = "CRÉDITOS:";
                    msPressFire = "PULSA DISPARO";
                    msToJoin = "PARA ENTRAR";
                    // A single space rather than empty text, while the full phrase goes into
                    // msThese.
                    msCollect = " ";
                    msThese = "¡RECÓGELOS!";
                    // Stays the English word in this branch, unlike the other non-English
                    // branches.
                    msSelect = "SELECT";
                    msBack = "ATRÁS";
                    msMusic = "MÚSICA:";
                    msMusicOff = "MÚSICA: NO";
                    msDisplay = "TAMAÑO DE PANTALLA:";
                    msLanguageEng = "IDIOMA: ESPAÑOL";
                    msSelectStartingLevel = "ESCOGE UN NIVEL";
                    msMess = new string[]
            {
                " PUNTO EXTRA POR RESISTENCIA PASIVA!",
                " DISPARE A LA ESTRELLA PARA CAMBIAR DE ARMA...",
                " ¡DISPARA A LAS JAULAS PARA CONSEGUIR TU PREMIO!",
                " ¡PELIGRO, MINAS! "
            };
                    // Unlike the other credit texts, the entries here are separated by single
                    // spaces; only the tail keeps the long run of spaces.
                    msScroller = "   DISEÑO, PROGRAMACIÓN Y GRÁFICOS ALEX MORROW. MÚSICA Y EFECTOS SONOROS LEE HARTLEY. VERSIÓN XBOX 360 POR BRIGHTFOLD STUDIO: PROGRAMACIÓN: ROBIN CALE. PRODUCCIÓN: JORDAN VALE. PLATYPUS LICENSE VALRANIA.                                            ";
                    msHallOfFame = "MEJORES PUNTUACIONES";



                    msCollectThese = "¡RECÓGELOS!";
                    msWideShot = "TIRO FALLADO";
                    msAutoFire = "DISPARO AUTOMÁTICO";
                    msSonicPulse = "PULSO SÓNICO";
                    msRockets = "MISILES";
                    msLightning = "RELÁMPAGOS";
                    msWeaponPods = "COMPLEMENTOS DE ARMA";
                    ms150Points = "150 PUNTOS";
                    ms250Points = "250 PUNTOS";
                    ms500Points = "500 PUNTOS";
                    ms100Points = "100 PUNTOS";
                    msPointsDoubler = "DUPLICA PUNTOS";
                    msContinue = "¿CONTINUAR?";
                    msGameOver = "FIN DE LA PARTIDA";
                    msTheEnd = "FIN";
                    msLevel = "NIVEL ";
                    msArea = "ZONA ";
                    msEvaluation = "EVALUACIÓN";
                    msPrimaryTargets = "OBJETIVOS PRINCIPALES:";
                    msSecondaryCraft = "OBJETIVOS SECUNDARIOS:";
                    msOverallSuccess = "RESULTADO TOTAL:";
                    msNoBonus1 = "  SIN BONIFICACIÓN";
                    msNoBonus2 = " SIN BONIFICACIÓN";
                    msBonus = "BONIFICACIÓN ";
                    msPerfectBonus = "¡BONIFICACIÓN PERFECTA! ";
                    msSpecialBonus = "¡BONIFICACIÓN ESPECIAL!";


                    msDemoCompleted = "¡DEMOSTRACIÓN COMPLETADA!";
                    msLevelComplete = "¡NIVEL COMPLETADO!";
                    msMissionComplete = "¡MISIÓN COMPLETADA!";
                    // The only msBonus1Credit text in any language that does not contain a word
                    // for bonus.
                    msBonus1Credit = "PARTIDA EXTRA";
                    msFreeTrial = "VERSIÓN DE PRUEBA ";
                    msCongratulations = "¡FELICIDADES!";
                    msYouHaveAHighScore = "POR TU RESULTADO!";
                    msPleaseEnterYourName = "ESCRIBE TU NOMBRE:";

                    msDifficultyEasy = "DIFICULTAD: FÁCIL";
                    msDifficultyNormal = "DIFICULTAD: NORMAL";
                    msDifficultyHard = "DIFICULTAD: DIFÍCIL";

                    msStartGame = "EMPEZAR";
                    msOptions = "PREFERENCIAS";
                    msExit = "SALIR";

                    msExitYes = "SI";
                    msExitNo = "NO";

                    msPaused = "¡PAUSADO!";

                    msPressBackToQuit = "PULSA BACK PARA ABANDONAR";
                    msStartToContinue = "PULSA START PARA CONTINUAR";

                    msBuyNow = "COMPRAR";
                    msMaybeLater = "MÁS TARDE";
                    break;


            }

        }

        /// <summary>
        /// Converts one character code into drawing parameters: frame is a cell index, specialChar
        /// an extra index that stays -1 unless one of some codes above 127 sets it, and yOffset,
        /// rotation and xScale adjust placement. The cases form three if-else chains tested in
        /// order. The first two chains return on most matches; the third sets values and then the
        /// method simply ends.
        /// </summary>
        public static void GetCharacter(int thechr, out int frame, out int specialChar, out int yOffset, out float rotation, out float xScale)
        {
            // All five out parameters get defaults before any test, as C# requires for out values
            // before the first return. A code that matches nothing comes back as frame 0,
            // specialChar -1, yOffset -3, rotation 0 and xScale 1.
            frame = 0;
            specialChar = -1;
            // -3 is kept by every code except 199, which sets 3, and 180, which sets 0.
            yOffset = -3;
            rotation = 0;
            xScale = 1;





            // ASCII capitals A to Z, codes 65 to 90, map to frames 0 to 25 in alphabet order.
            if (thechr > 64 && thechr < 91)
            {
                // Example: 'M' is 77, and 77 - 65 gives frame 12. The ushort cast cannot change
                // the value because the range check keeps it between 0 and 25.
                frame = (ushort)(thechr - 65);
                return;
            }
            else
            if (thechr > 47 && thechr < 58)
            {
                // Digits follow the letters. Codes 48 to 57 become frames 26 to 35: '0' (48) minus
                // 22 is 26, and '9' (57) minus 22 is 35.
                frame = (ushort)(thechr - 22);
                return;
            }
            else
                if (thechr == 42)
                {
                    // Punctuation takes frames from 36 upward, one frame per code: * is 36, ! 37,
                    // ( 38, ) 39, + 40, ? 41, the full stop 42 and the double quote 43.
                    frame = 36;
                    return;
                }
                else
                    if (thechr == 33)
                    {
                        frame = 37;
                        return;
                    }
                    else
                        if (thechr == 40)
                        {
                            frame = 38;
                            return;
                        }
                        else
                            if (thechr == 41)
                            {
                                frame = 39;
                                return;
                            }
                            else
                                if (thechr == 43)
                                {
                                    frame = 40;
                                    return;
                                }
                                else
                                    if (thechr == 63)
                                    {
                                        frame = 41;
                                        return;
                                    }
                                    else
                                        if (thechr == 46)
                                        {
                                            frame = 42;
                                            return;
                                        }
                                        else
                                            if (thechr == 34)
                                            {
                                                frame = 43;
                                                return;
                                            }
                                            else
                                                if (thechr == 39)
                                                {
                                                    // The apostrophe (39) sets frame 44 without
                                                    // returning, so control goes on to the next chain.
                                                    // Code 39 matches no test there or in the third
                                                    // chain, so 44 is the final result.
                                                    frame = 44;
                                                }
            // Second chain, reached by every code the first chain did not return for. ^ (94)
            // shares frame 44 with the apostrophe, then % is 45, $ 46, & 47, - 48, : 49 and = 50.
            if (thechr == 94)
            {
                frame = 44;
                return;
            }
            else
                if (thechr == 37)
                {
                    frame = 45;
                    return;
                }
                else
                    if (thechr == 36)
                    {
                        frame = 46;
                        return;
                    }
                    else
                        if (thechr == 38)
                        {
                            frame = 47;
                            return;
                        }
                        else
                            if (thechr == 45)
                            {
                                frame = 48;
                                return;
                            }
                            else
                                if (thechr == 58)
                                {
                                    frame = 49;
                                    return;
                                }
                                else
                                    if (thechr == 61)
                                    {
                                        frame = 50;
                                        return;
                                    }
                                    else
                                        if (thechr == 44)
                                        {
                                            // The comma (44) sets frame 51 and, like the
                                            // apostrophe, falls through to the third chain, which
                                            // matches nothing for it and leaves 51 in place.
                                            frame = 51;
                                        }
            // Third chain, for Latin-1 codes above 127; none of its cases returns early. Most
            // reuse a letter frame from the first chain and add a specialChar. Here Å (197) uses
            // frame 0, which is A's frame.
            if (thechr == 197)
            {
                frame = 0;
                specialChar = 0;
            }
            else
                if (thechr == 198)
                {
                    // frame -1 here, and for 223 and 199, is a value no earlier case produces.
                    // These codes carry only their specialChar and no letter frame.
                    frame = -1;
                    specialChar = 1;
                }
                else
                    if (thechr == 218)
                    {
                        // Ú (218) and Ü (220) both take frame 20, the frame 'U' gets from 85 - 65.
                        // The two differ only in specialChar, 5 for Ú and 4 for Ü.
                        frame = 20;
                        specialChar = 5;
                    }
                    else
                        if (thechr == 220)
                        {
                            frame = 20;
                            specialChar = 4;
                        }
                        else
                            if (thechr == 223)
                            {
                                frame = -1;
                                specialChar = 8;
                            }
                            else
                                if (thechr == 199)
                                {
                                    // The only case that sets yOffset to 3 instead of the default
                                    // -3; it also has no letter frame.
                                    frame = -1;
                                    specialChar = 7;
                                    yOffset = 3;
                                }
                                else
                                    if (thechr == 209)
                                    {
                                        // Ñ (209) uses N's frame 13, from 78 - 65, together with
                                        // specialChar 9, which no other code uses.
                                        frame = 13;
                                        specialChar = 9;
                                    }
                                    else
                                        if (thechr == 201)
                                        {
                                            // specialChar 5 goes with É, Ú, Ó, Á and Í, and 4 goes
                                            // with Ä, Ü and Ö, so the same extra index follows the
                                            // same accent across letters. É uses E's frame 4, from
                                            // 69 - 65.
                                            frame = 4;
                                            specialChar = 5;
                                        }
                                        else
                                            if (thechr == 196)
                                            {
                                                frame = 0;
                                                specialChar = 4;
                                            }
                                            else
                                                if (thechr == 211)
                                                {
                                                    frame = 14;
                                                    specialChar = 5;
                                                }
                                                else
                                                    if (thechr == 210)
                                                    {
                                                        // Ò (210) is the only code given specialChar 6.
                                                        frame = 14;
                                                        specialChar = 6;
                                                    }
                                                    else
                                                        if (thechr == 214)
                                                        {
                                                            // Ö (214) uses O's frame 14, from 79 - 65, the same
                                                            // frame that Ó and Ò use above.
                                                            frame = 14;
                                                            specialChar = 4;
                                                        }
                                                        else
                                                            if (thechr == 193)
                                                            {
                                                                frame = 0;
                                                                specialChar = 5;
                                                            }
                                                            else
                                                                if (thechr == 205)
                                                                {
                                                                    // Í (205) uses I's frame 8, from 73 - 65.
                                                                    frame = 8;
                                                                    specialChar = 5;
                                                                }

                                                                else
                                                                    if (thechr == 161)
                                                                    {
                                                                        // ¡ (161) reuses the frame of ! (37) with rotation
                                                                        // 180. ¿ (191) below does the same with the frame of
                                                                        // ? (41). These two cases leave specialChar at -1.
                                                                        frame = 37;
                                                                        rotation = 180;
                                                                    }
                                                                    else
                                                                        if (thechr == 191)
                                                                        {
                                                                            frame = 41;
                                                                            rotation = 180;
                                                                        }
                                                                        else
                                                                            if (thechr == 180)
                                                                            {
                                                                                // The acute accent on its own (180), used in French
                                                                                // text such as D´ACTION, has no letter frame. It
                                                                                // takes specialChar 5 like the acute-accented
                                                                                // capitals, and it is the only code with yOffset 0
                                                                                // and xScale 0.5.
                                                                                frame = -1;
                                                                                yOffset = 0;
                                                                                specialChar = 5;
                                                                                xScale = 0.5f;
                                                                            }
        }

    }
}
