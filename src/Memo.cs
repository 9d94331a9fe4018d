/*
 * Holds program-wide mutable state as static properties, each a plain get/set pair over a private
 * static field with no validation or side effects. Every value lives only for the life of the
 * process, and nothing in this class stores or reloads it. Most values are strings and QTEACTIFS
 * is the only int. The numbered series LOADDOS (15), COPIER (15), EFFACER (10), ENR (5) and MM
 * (10) start at "0", while the other strings start empty. An unset member therefore reads as "0"
 * in those series and as an empty string elsewhere.
 */
namespace ValdeZo
{
    public static class Memo
    {
        /// <summary>
        /// Starts empty rather than null, so callers can compare or concatenate before the first
        /// assignment; the setter still accepts null if one is passed.
        /// </summary>
        static string compte = "";
        public static string COMPTE
        {
            get { return compte; }
            set { compte = value; }
        }
        static string checkcompte = "";
        public static string CHECKCOMPTE
        {
            get { return checkcompte; }
            set { checkcompte = value; }
        }
        static string zenode = "";
        public static string ZENODE
        {
            get { return zenode; }
            set { zenode = value; }
        }
        static string zeniv = "";
        public static string ZENIV
        {
            get { return zeniv; }
            set { zeniv = value; }
        }
        /// <summary>
        /// The backing field and the property differ only in letter case, which C# treats as
        /// distinct names. The same pattern holds for LeTag, Form2onoff, DernModif, CompteAjoute
        /// and the LoadDos fields, so a rename must keep each pair distinct.
        /// </summary>
        static string UUIDFolderTag = "";
        public static string UUIDFOLDERTAG
        {
            get { return UUIDFolderTag; }
            set { UUIDFolderTag = value; }
        }
        static string LeTag = "";
        public static string LETAG
        {
            get { return LeTag; }
            set { LeTag = value; }
        }
        static string winmaxi = "";
        public static string WINMAXI
        {
            get { return winmaxi; }
            set { winmaxi = value; }
        }
        /// <summary>
        /// The property name CHKINBOX does not match its backing field checkmailcomptes, so
        /// searches for usages should use the property name.
        /// </summary>
        static string checkmailcomptes = "";
        public static string CHKINBOX
        {
            get { return checkmailcomptes; }
            set { checkmailcomptes = value; }
        }
        static string newmails = "";
        public static string NEWMAILS
        {
            get { return newmails; }
            set { newmails = value; }
        }
        static string onamails = "";
        public static string ONAMAILS
        {
            get { return onamails; }
            set { onamails = value; }
        }
        static string savelistview1 = "";
        public static string SAVELISTVIEW1
        {
            get { return savelistview1; }
            set { savelistview1 = value; }
        }
        static string memfileattch = "";
        public static string MEMFILEATTCH
        {
            get { return memfileattch; }
            set { memfileattch = value; }
        }
        static string dossierchemin = "";
        public static string DOSSIERCHEMIN
        {
            get { return dossierchemin; }
            set { dossierchemin = value; }
        }
        static string enaffichage = "";
        public static string ENAFFICHAGE
        {
            get { return enaffichage; }
            set { enaffichage = value; }
        }
        /// <summary>
        /// Despite the on/off wording in the field name, this is a string that starts empty, not a
        /// bool; callers decide what strings mean on or off.
        /// </summary>
        static string Form2onoff = "";
        public static string FORM2ONOFF
        {
            get { return Form2onoff; }
            set { Form2onoff = value; }
        }
        /// <summary>
        /// The only numeric member: an int that starts at 0, and the setter stores any value,
        /// negative included, without clamping.
        /// </summary>
        static int qteactif = 0;
        public static int QTEACTIFS
        {
            get { return qteactif; }
            set { qteactif = value; }
        }
        /// <summary>
        /// This and the next six A-prefixed properties are held as strings that start empty. Any
        /// numeric or boolean reading of them, APORT and ASSL included, happens in the code that
        /// parses them.
        /// </summary>
        static string aimap = "";
        public static string AIMAP
        {
            get { return aimap; }
            set { aimap = value; }
        }
        static string aport = "";
        public static string APORT
        {
            get { return aport; }
            set { aport = value; }
        }
        static string assl = "";
        public static string ASSL
        {
            get { return assl; }
            set { assl = value; }
        }
        static string acompte = "";
        public static string ACOMPTE
        {
            get { return acompte; }
            set { acompte = value; }
        }
        /// <summary>
        /// Stored as plain text in a static field for the life of the process; nothing here
        /// encrypts or clears it.
        /// </summary>
        static string apass = "";
        public static string APASS
        {
            get { return apass; }
            set { apass = value; }
        }
        static string adossier = "";
        public static string ADOSSIER
        {
            get { return adossier; }
            set { adossier = value; }
        }
        static string adossierimap = "";
        public static string ADOSSIERIMAP
        {
            get { return adossierimap; }
            set { adossierimap = value; }
        }
        static string dossierstock = "";
        public static string DOSSIERSTOCK
        {
            get { return dossierstock; }
            set { dossierstock = value; }
        }
        static string memoarbre = "";
        public static string MEMOARBRE
        {
            get { return memoarbre; }
            set { memoarbre = value; }
        }
        /// <summary>
        /// These temporary key and vector strings are separate from Mdp.CLEF and Mdp.VECTEUR.
        /// Setting them does not change what Signature.EncryptString or DecryptString use, since
        /// those read Mdp's values.
        /// </summary>
        static string cletmp = "";
        public static string CLETMP
        {
            get { return cletmp; }
            set { cletmp = value; }
        }
        static string vecteurtmp = "";
        public static string VECTEURTMP
        {
            get { return vecteurtmp; }
            set { vecteurtmp = value; }
        }
        static string DernModif = "";
        public static string DERNMODIF
        {
            get { return DernModif; }
            set { DernModif = value; }
        }
        static string CompteAjoute = "";
        public static string COMPTEAJOUTE
        {
            get { return CompteAjoute; }
            set { CompteAjoute = value; }
        }
        /// <summary>
        /// First of fifteen separate LOADDOSnn properties, each starting at "0". They are
        /// individual fields rather than an array, so code cannot index them by number. Adding a
        /// sixteenth means adding a new field and property, plus every branch that picks one by
        /// name.
        /// </summary>
        static string LoadDos01 = "0";
        public static string LOADDOS01
        {
            get { return LoadDos01; }
            set { LoadDos01 = value; }
        }
        static string LoadDos02 = "0";
        public static string LOADDOS02
        {
            get { return LoadDos02; }
            set { LoadDos02 = value; }
        }
        static string LoadDos03 = "0";
        public static string LOADDOS03
        {
            get { return LoadDos03; }
            set { LoadDos03 = value; }
        }
        static string LoadDos04 = "0";
        public static string LOADDOS04
        {
            get { return LoadDos04; }
            set { LoadDos04 = value; }
        }
        static string LoadDos05 = "0";
        public static string LOADDOS05
        {
            get { return LoadDos05; }
            set { LoadDos05 = value; }
        }
        static string LoadDos06 = "0";
        public static string LOADDOS06
        {
            get { return LoadDos06; }
            set { LoadDos06 = value; }
        }
        static string LoadDos07 = "0";
        public static string LOADDOS07
        {
            get { return LoadDos07; }
            set { LoadDos07 = value; }
        }
        static string LoadDos08 = "0";
        public static string LOADDOS08
        {
            get { return LoadDos08; }
            set { LoadDos08 = value; }
        }
        static string LoadDos09 = "0";
        public static string LOADDOS09
        {
            get { return LoadDos09; }
            set { LoadDos09 = value; }
        }
        static string LoadDos10 = "0";
        public static string LOADDOS10
        {
            get { return LoadDos10; }
            set { LoadDos10 = value; }
        }
        static string LoadDos11 = "0";
        public static string LOADDOS11
        {
            get { return LoadDos11; }
            set { LoadDos11 = value; }
        }
        static string LoadDos12 = "0";
        public static string LOADDOS12
        {
            get { return LoadDos12; }
            set { LoadDos12 = value; }
        }
        static string LoadDos13 = "0";
        public static string LOADDOS13
        {
            get { return LoadDos13; }
            set { LoadDos13 = value; }
        }
        static string LoadDos14 = "0";
        public static string LOADDOS14
        {
            get { return LoadDos14; }
            set { LoadDos14 = value; }
        }
        static string LoadDos15 = "0";
        public static string LOADDOS15
        {
            get { return LoadDos15; }
            set { LoadDos15 = value; }
        }
        /// <summary>
        /// First of fifteen COPIERnn properties, each a separate string field starting at "0", with
        /// the same one-field-per-number layout as the LOADDOS series.
        /// </summary>
        static string copier01 = "0";
        public static string COPIER01
        {
            get { return copier01; }
            set { copier01 = value; }
        }
        static string copier02 = "0";
        public static string COPIER02
        {
            get { return copier02; }
            set { copier02 = value; }
        }
        static string copier03 = "0";
        public static string COPIER03
        {
            get { return copier03; }
            set { copier03 = value; }
        }
        static string copier04 = "0";
        public static string COPIER04
        {
            get { return copier04; }
            set { copier04 = value; }
        }
        static string copier05 = "0";
        public static string COPIER05
        {
            get { return copier05; }
            set { copier05 = value; }
        }
        static string copier06 = "0";
        public static string COPIER06
        {
            get { return copier06; }
            set { copier06 = value; }
        }
        static string copier07 = "0";
        public static string COPIER07
        {
            get { return copier07; }
            set { copier07 = value; }
        }
        static string copier08 = "0";
        public static string COPIER08
        {
            get { return copier08; }
            set { copier08 = value; }
        }
        static string copier09 = "0";
        public static string COPIER09
        {
            get { return copier09; }
            set { copier09 = value; }
        }
        static string copier10 = "0";
        public static string COPIER10
        {
            get { return copier10; }
            set { copier10 = value; }
        }
        static string copier11 = "0";
        public static string COPIER11
        {
            get { return copier11; }
            set { copier11 = value; }
        }
        static string copier12 = "0";
        public static string COPIER12
        {
            get { return copier12; }
            set { copier12 = value; }
        }
        static string copier13 = "0";
        public static string COPIER13
        {
            get { return copier13; }
            set { copier13 = value; }
        }
        static string copier14 = "0";
        public static string COPIER14
        {
            get { return copier14; }
            set { copier14 = value; }
        }
        static string copier15 = "0";
        public static string COPIER15
        {
            get { return copier15; }
            set { copier15 = value; }
        }
        /// <summary>
        /// First of ten EFFACERnn properties, fewer than the fifteen LOADDOS and COPIER ones; each
        /// starts at "0".
        /// </summary>
        static string effacer01 = "0";
        public static string EFFACER01
        {
            get { return effacer01; }
            set { effacer01 = value; }
        }
        static string effacer02 = "0";
        public static string EFFACER02
        {
            get { return effacer02; }
            set { effacer02 = value; }
        }
        static string effacer03 = "0";
        public static string EFFACER03
        {
            get { return effacer03; }
            set { effacer03 = value; }
        }
        static string effacer04 = "0";
        public static string EFFACER04
        {
            get { return effacer04; }
            set { effacer04 = value; }
        }
        static string effacer05 = "0";
        public static string EFFACER05
        {
            get { return effacer05; }
            set { effacer05 = value; }
        }
        static string effacer06 = "0";
        public static string EFFACER06
        {
            get { return effacer06; }
            set { effacer06 = value; }
        }
        static string effacer07 = "0";
        public static string EFFACER07
        {
            get { return effacer07; }
            set { effacer07 = value; }
        }
        static string effacer08 = "0";
        public static string EFFACER08
        {
            get { return effacer08; }
            set { effacer08 = value; }
        }
        static string effacer09 = "0";
        public static string EFFACER09
        {
            get { return effacer09; }
            set { effacer09 = value; }
        }
        static string effacer10 = "0";
        public static string EFFACER10
        {
            get { return effacer10; }
            set { effacer10 = value; }
        }
        static string DerClick = "";
        public static string DERCLICK
        {
            get { return DerClick; }
            set { DerClick = value; }
        }
        /// <summary>
        /// In this and the next two members, the backing fields carry an m prefix that the public
        /// property names drop.
        /// </summary>
        static string mAFFICHELECOMPTE = "";
        public static string AFFICHELECOMPTE
        {
            get { return mAFFICHELECOMPTE; }
            set { mAFFICHELECOMPTE = value; }
        }
        static string mAFFICHELEDOSSIER = "";
        public static string AFFICHELEDOSSIER
        {
            get { return mAFFICHELEDOSSIER; }
            set { mAFFICHELEDOSSIER = value; }
        }
        static string mAFFICHELEUUIDDOSSIER = "";
        public static string AFFICHELEUUIDDOSSIER
        {
            get { return mAFFICHELEUUIDDOSSIER; }
            set { mAFFICHELEUUIDDOSSIER = value; }
        }
        /// <summary>
        /// The backing field uses two digits (ENR01) while the property uses three (ENR001), so
        /// searches by either name miss the other; the five ENR values start at "0".
        /// </summary>
        static string ENR01 = "0";
        public static string ENR001
        {
            get { return ENR01; }
            set { ENR01 = value; }
        }
        static string ENR02 = "0";
        public static string ENR002
        {
            get { return ENR02; }
            set { ENR02 = value; }
        }
        static string ENR03 = "0";
        public static string ENR003
        {
            get { return ENR03; }
            set { ENR03 = value; }
        }
        static string ENR04 = "0";
        public static string ENR004
        {
            get { return ENR04; }
            set { ENR04 = value; }
        }
        static string ENR05 = "0";
        public static string ENR005
        {
            get { return ENR05; }
            set { ENR05 = value; }
        }
        static string dernaff = "";
        public static string DERNAFF
        {
            get { return dernaff; }
            set { dernaff = value; }
        }
        static string envplustard = "";
        public static string ENVPLUSTARD
        {
            get { return envplustard; }
            set { envplustard = value; }
        }
        /// <summary>
        /// First of ten MMnn properties, each a separate string field starting at "0", numbered 01
        /// to 10.
        /// </summary>
        static string mm01 = "0";
        public static string MM01
        {
            get { return mm01; }
            set { mm01 = value; }
        }
        static string mm02 = "0";
        public static string MM02
        {
            get { return mm02; }
            set { mm02 = value; }
        }
        static string mm03 = "0";
        public static string MM03
        {
            get { return mm03; }
            set { mm03 = value; }
        }
        static string mm04 = "0";
        public static string MM04
        {
            get { return mm04; }
            set { mm04 = value; }
        }
        static string mm05 = "0";
        public static string MM05
        {
            get { return mm05; }
            set { mm05 = value; }
        }
        static string mm06 = "0";
        public static string MM06
        {
            get { return mm06; }
            set { mm06 = value; }
        }
        static string mm07 = "0";
        public static string MM07
        {
            get { return mm07; }
            set { mm07 = value; }
        }
        static string mm08 = "0";
        public static string MM08
        {
            get { return mm08; }
            set { mm08 = value; }
        }
        static string mm09 = "0";
        public static string MM09
        {
            get { return mm09; }
            set { mm09 = value; }
        }
        static string mm10 = "0";
        public static string MM10
        {
            get { return mm10; }
            set { mm10 = value; }
        }
    }
}
