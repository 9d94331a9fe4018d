/*
 * Downloads the newest messages of one IMAP folder on a background thread and saves chosen ones as
 * encrypted files in a local directory. Setting EF passes a string of eight caret-separated fields
 * to Select. Select picks the first of fifteen slots whose Memo.LOADDOSnn flag is "0" and runs the
 * matching TelAllFichiersNN, or TelAllFichiersPl when every slot is busy. Each numbered method
 * sets its flag to "1" and starts a thread that connects, logs in and opens the folder read-only.
 * The thread reads the UID-to-name list in M4.dat, writes .emla, .eml and .emlc files for matching
 * messages, then sets the flag back to "0". EncryptString and DecryptString derive one key and IV
 * from Mdp.CLEF and Mdp.VECTEUR, so M4.dat lines and the written files use the same scheme.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using Limilabs.Client;
using Limilabs.Client.IMAP;  
using Limilabs.Mail;
using Limilabs.Mail.MIME;
using System.Windows.Forms;
using System.Net.Security;

namespace ValdeZo
{
class EnrFich
	{
	/// <summary>
	/// Each slot keeps the thread its TelAllFichiersNN method last started, and a new call replaces
	/// it. Nothing here joins or inspects these threads, so the Memo flags, not these fields, tell
	/// whether a slot is busy.
	/// </summary>
	System.Threading.Thread LoadDossier01;
	System.Threading.Thread LoadDossier02;
	System.Threading.Thread LoadDossier03;
	System.Threading.Thread LoadDossier04;
	System.Threading.Thread LoadDossier05;
	System.Threading.Thread LoadDossier06;
	System.Threading.Thread LoadDossier07;
	System.Threading.Thread LoadDossier08;
	System.Threading.Thread LoadDossier09;
	System.Threading.Thread LoadDossier10;
	System.Threading.Thread LoadDossier11;
	System.Threading.Thread LoadDossier12;
	System.Threading.Thread LoadDossier13;
	System.Threading.Thread LoadDossier14;
	System.Threading.Thread LoadDossier15;
	/// <summary>
	/// Thread of the overflow run used when all fifteen slots are busy. It is overwritten on each
	/// such run, so earlier overflow threads are no longer referenced here while they finish.
	/// </summary>
	System.Threading.Thread LoadDossierPl;
	Log Wlog = new Log();

	/// <summary>
	/// Read once when the object is created and sent as the version in the IMAP ID data of every
	/// connection.
	/// </summary>
	string VPMver = Version.VER;

	#region		Enregistre le Fichier

	/// <summary>
	/// Write-only: assigning a string starts a download at once, and the string Select returns is
	/// discarded. Exceptions from Select, such as one thrown for a string with fewer than eight
	/// fields, reach the code that set the property.
	/// </summary>
	public string EF { 
		set { 
			Select(value);
		} 	
	}
	#endregion

	#region		Enregistre le Fichier
	/// <summary>
	/// Always returns an empty string; its only effect is the thread it starts. The fields are
	/// path, server, security mode, port, account, password, folder name and message limit, in the
	/// order of every TelAllFichiers parameter list.
	/// </summary>
	private string Select(string Valeur)
		{
         	// Split keeps empty fields, so positions stay fixed:
         	// "C:\data\^host^1^993^user^pw^INBOX^20" gives eight values with Valeurs[7] = "20".
         	// Fewer than eight fields throws IndexOutOfRangeException on the next lines, and extra
         	// fields are ignored.
         	string[] Valeurs = Valeur.Split(new string[] {"^"}, StringSplitOptions.None);

		// Slots are tried from 01 to 15, and only the first whose flag is exactly "0" is used; any
		// other value, null included, counts as busy. Example: if 01 and 02 hold "1" and 03 holds
		// "0", this line and the next are skipped and slot 03 runs.
		if (Memo.LOADDOS01 == "0") {TelAllFichiers01(Valeurs[0],Valeurs[1],Valeurs[2],Valeurs[3],Valeurs[4],Valeurs[5],Valeurs[6],Valeurs[7]); return "";}
		if (Memo.LOADDOS02 == "0") {TelAllFichiers02(Valeurs[0],Valeurs[1],Valeurs[2],Valeurs[3],Valeurs[4],Valeurs[5],Valeurs[6],Valeurs[7]); return "";}
		if (Memo.LOADDOS03 == "0") {TelAllFichiers03(Valeurs[0],Valeurs[1],Valeurs[2],Valeurs[3],Valeurs[4],Valeurs[5],Valeurs[6],Valeurs[7]); return "";}
		if (Memo.LOADDOS04 == "0") {TelAllFichiers04(Valeurs[0],Valeurs[1],Valeurs[2],Valeurs[3],Valeurs[4],Valeurs[5],Valeurs[6],Valeurs[7]); return "";}
		if (Memo.LOADDOS05 == "0") {TelAllFichiers05(Valeurs[0],Valeurs[1],Valeurs[2],Valeurs[3],Valeurs[4],Valeurs[5],Valeurs[6],Valeurs[7]); return "";}
		if (Memo.LOADDOS06 == "0") {TelAllFichiers06(Valeurs[0],Valeurs[1],Valeurs[2],Valeurs[3],Valeurs[4],Valeurs[5],Valeurs[6],Valeurs[7]); return "";}
		if (Memo.LOADDOS07 == "0") {TelAllFichiers07(Valeurs[0],Valeurs[1],Valeurs[2],Valeurs[3],Valeurs[4],Valeurs[5],Valeurs[6],Valeurs[7]); return "";}
		if (Memo.LOADDOS08 == "0") {TelAllFichiers08(Valeurs[0],Valeurs[1],Valeurs[2],Valeurs[3],Valeurs[4],Valeurs[5],Valeurs[6],Valeurs[7]); return "";}
		if (Memo.LOADDOS09 == "0") {TelAllFichiers09(Valeurs[0],Valeurs[1],Valeurs[2],Valeurs[3],Valeurs[4],Valeurs[5],Valeurs[6],Valeurs[7]); return "";}
		if (Memo.LOADDOS10 == "0") {TelAllFichiers10(Valeurs[0],Valeurs[1],Valeurs[2],Valeurs[3],Valeurs[4],Valeurs[5],Valeurs[6],Valeurs[7]); return "";}
		if (Memo.LOADDOS11 == "0") {TelAllFichiers11(Valeurs[0],Valeurs[1],Valeurs[2],Valeurs[3],Valeurs[4],Valeurs[5],Valeurs[6],Valeurs[7]); return "";}
		if (Memo.LOADDOS12 == "0") {TelAllFichiers12(Valeurs[0],Valeurs[1],Valeurs[2],Valeurs[3],Valeurs[4],Valeurs[5],Valeurs[6],Valeurs[7]); return "";}
		if (Memo.LOADDOS13 == "0") {TelAllFichiers13(Valeurs[0],Valeurs[1],Valeurs[2],Valeurs[3],Valeurs[4],Valeurs[5],Valeurs[6],Valeurs[7]); return "";}
		if (Memo.LOADDOS14 == "0") {TelAllFichiers14(Valeurs[0],Valeurs[1],Valeurs[2],Valeurs[3],Valeurs[4],Valeurs[5],Valeurs[6],Valeurs[7]); return "";}
		if (Memo.LOADDOS15 == "0") {TelAllFichiers15(Valeurs[0],Valeurs[1],Valeurs[2],Valeurs[3],Valeurs[4],Valeurs[5],Valeurs[6],Valeurs[7]); return "";}

		// Reached only when all fifteen flags differ from "0". This run sets no flag, so each EF
		// assignment made while every slot is busy starts one more overflow thread.
		TelAllFichiersPl(Valeurs[0],Valeurs[1],Valeurs[2],Valeurs[3],Valeurs[4],Valeurs[5],Valeurs[6],Valeurs[7]); return "";
		}
	#endregion

	#region		Telecharge les Fichiers
	/// <summary>
	/// Starts slot 01's download thread and returns. All parameters arrive as text, and Cport and
	/// QtMax are parsed inside the thread, so bad numbers surface there and not to the caller.
	/// Cchemin is joined to file names by plain concatenation, so it must end with a directory
	/// separator.
	/// </summary>
	private void TelAllFichiers01 (string Cchemin,string Cimap,string Cssl,string Cport,string Ccompte,string Cpass,string Cselect,string QtMax)
		{
		LoadDossier01 = new System.Threading.Thread(() =>
			{
			try
				{
      			// Every exit path below writes "0" back to the slot's flag.
      			List<string> uidNoms = new List<string>();
      			// A QtMax that is not a whole number makes Convert.ToInt32 throw, and the
      			// outer catch then frees the slot.
      			int Max = Convert.ToInt32(QtMax);
      			// Set when a selectable folder named exactly Cselect is found. Without it nothing
      			// is searched or written, and the thread only closes the connection.
      			bool trouve = false;

				// Each thread builds its own Imap client, so concurrent slots never share a
				// connection.
				Imap imap = new Imap();
      			// Registered before any connect call, so the handler is in place for ConnectSSL
      			// and StartTLS and decides whether the server certificate is accepted.
      			imap.ServerCertificateValidate += imap_ServerCertificateValidate;
      			// These four values fill the client's IMAP ID data, the identification a client
      			// can give to servers supporting the ID extension.
      			imap.IDInformation.Contact = "infos@vendor.example";
      			imap.IDInformation.Name = "ValdeZo";
      			imap.IDInformation.Vendor = "www.vendor.example";
      			imap.IDInformation.Version = VPMver;

     			// A port that is not a whole number throws before any connection is opened, so the
     			// outer catch frees the slot with nothing to close.
     			int imapport = Convert.ToInt32(Cport);

					// Cssl picks the transport: "0" plain, "1" TLS from the start, "2" plain then
					// upgraded below. Any other value opens no connection, so the login step fails
					// and the slot is released.
					if (Cssl == "0") imap.Connect (Cimap,imapport); 
					if (Cssl == "1") imap.ConnectSSL (Cimap,imapport); 

					// STARTTLS follows Connect on the same port. If the server refuses it, the
					// exception goes to the outer catch, which frees the slot without calling
					// Close.
					if (Cssl == "2")
						{
						imap.Connect (Cimap,imapport);
						imap.StartTLS ();
						}

					// Login failures get their own catch so the connection opened above is closed
					// before leaving. If Close itself throws, the outer catch still resets the
					// flag.
					try
						{
						imap.UseBestLogin (Ccompte,Cpass);  
						}
					catch 
						{
						imap.Close ();
						Memo.LOADDOS01 = "0";
						return;
						}

					// Every folder is checked, not just the first match. If several selectable
					// folders share the name, each is examined in turn and the last one stays open
					// for the search.
					foreach (FolderInfo folder in imap.GetFolders()) 
						{  
						// Folders reported as not selectable are skipped even when the name
						// matches.
						if (folder.CanSelect) 
							{  
							// Plain case-sensitive equality against the folder's Name, so "inbox"
							// does not match "INBOX".
							if (Cselect == folder.Name) 
								{
								// Examine opens the folder read-only, so fetching messages below
								// does not change their flags on the server.
								imap.Examine (folder);
								trouve = true;  
								}
							}
						}

					if (trouve == true)
						{
						// Without M4.dat the list stays empty: the newest messages are still
						// fetched below, but none match and no file is written.
						if (File.Exists(Cchemin + "M4.dat")) 
				 			{
				 			using (StreamReader sr = new StreamReader(Cchemin + "M4.dat"))
								{
				    			String line;
								// The first line is read and discarded, so data starts on the
								// second line; a file with only one line yields an empty list.
								sr.ReadLine();
								while ((line = sr.ReadLine()) != null)
									{
                     				// Each line is decrypted on its own. A line that fails returns
                     				// "Error", which has no caret, so mot[1] throws and the outer
                     				// catch ends the whole run.
                     				string RetValue = DecryptString (line);
                     				string[] mot = RetValue.Split(new string[] {"^"}, StringSplitOptions.None);
									// The fields are swapped so the UID comes first: a decrypted
									// line "Doc7^4521" becomes "4521^Doc7". Fields after the
									// second are dropped.
									uidNoms.Add(mot[1] + "^" + mot[0]);
									}
								}
				 			}

						// Flag.All matches every message in the opened folder, and the result is a
						// list of UIDs.
						List<long> uids = imap.Search(Flag.All);                                                                         // SEARCH BY FLAG

  						// Zero and negative limits are raised to 1, so the last UID in the list is
  						// still processed.
  						if (Max < 1) Max = 1;
      					// The explicit type argument selects LINQ's Enumerable.Reverse rather than
      					// List<T>.Reverse, which reverses in place and returns nothing. Example:
      					// UIDs [10, 11, 12, 13, 14] with Max 3 visit 14, 13, 12.
      					foreach (long uid in uids.Reverse<long>().Take(Max))
							{
      						// The whole raw message is downloaded and parsed before the name list
      						// is checked. Each of the Max messages therefore costs a full fetch,
      						// even when it is not listed or is already on disk.
      						string eml = imap.GetMessageByUID (uid);  
     					 	IMail mail = new MailBuilder().CreateFromEml (eml);

							// Every list entry is compared, not just the first match, so a UID
							// listed under two names is saved under both.
							foreach (string uidNom in uidNoms)
								{
								string[] mot = uidNom.Split(new string[] { "^" }, StringSplitOptions.None);

	  							// UIDs are compared as decimal text, so an entry must hold the UID
	  							// without leading zeros or spaces to match.
	  							if (mot[0] == uid.ToString())
	  								{
	         						// A message is saved once: .emlc is the last of the three
	         						// files written below, so its presence means all are there.
	         						if (!File.Exists(Cchemin + mot[1] + ".emlc"))
	         							{
         								// Builds the attachment summary: the count, then one
         								// caret-prefixed file name per attachment. Example:
         								// attachments a.pdf and b.jpg give "2^a.pdf^b.jpg".
         								string pieces = mail.Attachments.Count.ToString();
         								if (mail.Attachments.Count > 0)
           									{
           									foreach (MimeData piece in mail.Attachments)
             									{
              									pieces = pieces + "^" + piece.SafeFileName;
             									}
          									}
	  								else
          								{
          								// Reached only when the count is zero, so the "0" set
          								// above becomes "0^".
          								pieces = "0^";
	      								}
							 
       							// mot[1] is the name taken from M4.dat, used unchanged as the base
       							// file name inside Cchemin.
       							File.WriteAllText(Cchemin +mot[1] +".emla",EncryptString(pieces),Encoding.GetEncoding(1252));

   								// Strips the attachments from the parsed message so the copy
   								// rendered next holds the message without them; the raw eml string
   								// is not touched.
   								mail.RemoveAttachments();
           		 				string emlc = mail.RenderEml();

     							// The .eml file keeps the full original text, attachments
     							// included. EncryptString yields Base64 or "Error", both plain
     							// ASCII, so code page 1252 writes them byte for byte.
     							File.WriteAllText(Cchemin + mot[1] + ".eml",EncryptString(eml),Encoding.GetEncoding(1252));
     							File.WriteAllText(Cchemin + mot[1] + ".emlc",EncryptString(emlc),Encoding.GetEncoding(1252));
	 							}

      							}
	      						}
      						}
      					}

       				// Reached after a normal run and also when the folder was not found; both
       				// paths close the connection.
       				imap.Close ();
      				// The list is local to this thread's lambda, so clearing it affects no other
      				// slot.
      				uidNoms.Clear();
      				Memo.LOADDOS01 = "0";
		 			}
             	catch
		 			{
					// Catches any exception from parsing, the network, decryption or file writes.
					// The slot is freed, nothing is reported, and files already written stay on
					// disk.
					Memo.LOADDOS01 = "0";
				 	}
			});

		// Returns immediately. The slot is marked busy before the thread starts, and the caller
		// learns that it is busy only through Memo.LOADDOS01.
		Memo.LOADDOS01 = "1";
		// Threads are foreground by default, so the process keeps running until this download
		// ends.
		LoadDossier01.Start();
		}
	#endregion

	#region		Telecharge les Fichiers
	/// <summary>
	/// Slot 02: the same steps as slot 01, flagged through Memo.LOADDOS02 with its thread kept in
	/// LoadDossier02. Select reaches it only while LOADDOS01 is not "0".
	/// </summary>
	private void TelAllFichiers02 (string Cchemin,string Cimap,string Cssl,string Cport,string Ccompte,string Cpass,string Cselect,string QtMax)
		{
		LoadDossier02 = new System.Threading.Thread(() =>
			{
			try
				{
      		List<string> uidNoms = new List<string>();
      		// Convert.ToInt32 accepts a leading sign, so "-3" parses and is later raised to 1,
      		// while "2.5" throws.
      		int Max = Convert.ToInt32(QtMax);
      		bool trouve = false;
				Imap imap = new Imap();
      		imap.ServerCertificateValidate += imap_ServerCertificateValidate;
      		imap.IDInformation.Contact = "infos@vendor.example";
      		imap.IDInformation.Name = "ValdeZo";
      		imap.IDInformation.Vendor = "www.vendor.example";
      		imap.IDInformation.Version = VPMver;
     		int imapport = Convert.ToInt32(Cport);
					if (Cssl == "0") imap.Connect (Cimap,imapport); 
					if (Cssl == "1") imap.ConnectSSL (Cimap,imapport); 
					if (Cssl == "2")
						{
						imap.Connect (Cimap,imapport);
						imap.StartTLS ();
						}
				// The inner try covers only the login. Failures later in the run skip Close and go
				// straight to the outer catch.
				try
						{
						imap.UseBestLogin (Ccompte,Cpass);
						}
				catch 
						{
						imap.Close ();
						Memo.LOADDOS02 = "0";
						return;
						}
    			foreach (FolderInfo folder in imap.GetFolders()) 
						{  
						if (folder.CanSelect) 
							{  
							if (Cselect == folder.Name) 
								{
								imap.Examine (folder);
								trouve = true;  
								}
							}
						}
				if (trouve == true)
						{
						if (File.Exists(Cchemin + "M4.dat")) 
				 			{
				 			using (StreamReader sr = new StreamReader(Cchemin + "M4.dat"))
								{
				    			String line;
								// ReadLine returns null at end of file, which ends the loop. An
								// empty line still counts and is passed to DecryptString like any
								// other.
								sr.ReadLine();
								while ((line = sr.ReadLine()) != null)
									{
	                     				string RetValue = DecryptString (line);
	                     				string[] mot = RetValue.Split(new string[] {"^"}, StringSplitOptions.None);
									uidNoms.Add(mot[1] + "^" + mot[0]);
									}
								}
				 			}
						// The search runs on whichever folder the loop above left open.
						List<long> uids = imap.Search(Flag.All);
  						if (Max < 1) Max = 1;
      					foreach (long uid in uids.Reverse<long>().Take(Max))
							{
      						string eml = imap.GetMessageByUID (uid);  
     					 	IMail mail = new MailBuilder().CreateFromEml (eml);
							foreach (string uidNom in uidNoms)
								{
								string[] mot = uidNom.Split(new string[] { "^" }, StringSplitOptions.None);
	  							if (mot[0] == uid.ToString())
	  								{
	         						// If an earlier run stopped after writing .emla or .eml but
	         						// before .emlc, this check still passes, and all three files
	         						// are written again over the partial ones.
	         						if (!File.Exists(Cchemin + mot[1] + ".emlc"))
	         							{
         								string pieces = mail.Attachments.Count.ToString();
         								if (mail.Attachments.Count > 0)
           									{
           									foreach (MimeData piece in mail.Attachments)
             									{
              									pieces = pieces + "^" + piece.SafeFileName;
             									}
          									}
	  								else
          								{
          								pieces = "0^";
	      								}
							 
       							File.WriteAllText(Cchemin +mot[1] +".emla",EncryptString(pieces),Encoding.GetEncoding(1252));
   								mail.RemoveAttachments();
           		 				string emlc = mail.RenderEml();
     							// eml is the text as fetched, not re-rendered, so
     							// RemoveAttachments above leaves this file's content unchanged.
     							File.WriteAllText(Cchemin + mot[1] + ".eml",EncryptString(eml),Encoding.GetEncoding(1252));
     							File.WriteAllText(Cchemin + mot[1] + ".emlc",EncryptString(emlc),Encoding.GetEncoding(1252));
	 							}
      							}
	      						}
      						}
      					}
       				imap.Close ();
      				uidNoms.Clear();
      				Memo.LOADDOS02 = "0";
		 			}
             	catch
		 			{
					// Any exception after the flag was set ends here, so LOADDOS02 does not stay
					// "1" once the thread ends.
					Memo.LOADDOS02 = "0";
				 	}
			});
		// Set before Start: if it were set after, a thread that failed at once could write "0"
		// first and then be overwritten by this "1", leaving the slot marked busy.
		Memo.LOADDOS02 = "1";
		LoadDossier02.Start();
		}
	#endregion

	#region		Telecharge les Fichiers
	/// <summary>
	/// Slot 03, flagged through Memo.LOADDOS03. Select reaches it only while slots 01 and 02 are
	/// both busy.
	/// </summary>
	private void TelAllFichiers03(string Cchemin,string Cimap,string Cssl,string Cport,string Ccompte,string Cpass,string Cselect,string QtMax)
		{
		LoadDossier03 = new System.Threading.Thread(() =>
			{
			try
				{
      		List<string> uidNoms = new List<string>();
      		int Max = Convert.ToInt32(QtMax);
      		bool trouve = false;
				// Created inside the thread, so the client lives only for this run and no later
				// run of slot 03 reuses it.
				Imap imap = new Imap();
      		imap.ServerCertificateValidate += imap_ServerCertificateValidate;
      		imap.IDInformation.Contact = "infos@vendor.example";
      		imap.IDInformation.Name = "ValdeZo";
      		imap.IDInformation.Vendor = "www.vendor.example";
      		imap.IDInformation.Version = VPMver;
     		int imapport = Convert.ToInt32(Cport);
					// Host and port are passed as given, with no default port, so Cport must
					// always hold a number.
					if (Cssl == "0") imap.Connect (Cimap,imapport); 
					if (Cssl == "1") imap.ConnectSSL (Cimap,imapport); 
					if (Cssl == "2")
						{
						imap.Connect (Cimap,imapport);
						imap.StartTLS ();
						}

				try
						{
						imap.UseBestLogin (Ccompte,Cpass);
						}
				catch 
						{
						imap.Close ();
						Memo.LOADDOS03 = "0";
						return;
						}
    			// The folder list is fetched once per run and walked once; nothing from it is
    			// kept.
    			foreach (FolderInfo folder in imap.GetFolders()) 
						{  
						if (folder.CanSelect) 
							{  
							if (Cselect == folder.Name) 
								{
								imap.Examine (folder);
								trouve = true;  
								}
							}
						}
				if (trouve == true)
						{
						// The list is read from the same directory the message files are written
						// to.
						if (File.Exists(Cchemin + "M4.dat")) 
				 			{
				 			using (StreamReader sr = new StreamReader(Cchemin + "M4.dat"))
								{
				    			String line;
								sr.ReadLine();
								while ((line = sr.ReadLine()) != null)
									{
		   		   	 			string RetValue = DecryptString (line);
		   		  	 			string[] mot = RetValue.Split(new string[] {"^"}, StringSplitOptions.None);
									uidNoms.Add(mot[1] + "^" + mot[0]);
									}
				    			}
				 			}
 			     		List<long> uids = imap.Search(Flag.All);
  						if (Max < 1) Max = 1;
      					foreach (long uid in uids.Reverse<long>().Take(Max))
							{
      						string eml = imap.GetMessageByUID (uid);  
     					 	IMail mail = new MailBuilder().CreateFromEml (eml);
							foreach (string uidNom in uidNoms)
		  		  			{
								string[] mot = uidNom.Split(new string[] { "^" }, StringSplitOptions.None);
	  							// The entry "4521^Doc7" matches only UID 4521. The loop goes on
	  							// after a match, so later entries for the same UID are handled
	  							// too.
	  							if (mot[0] == uid.ToString())
	  								{
	         						if (!File.Exists(Cchemin + mot[1] + ".emlc"))
	         							{
         								// The summary starts as the bare count, for example "3",
         								// and each pass of the loop below appends one "^name".
         								string pieces = mail.Attachments.Count.ToString();
         								if (mail.Attachments.Count > 0)
           									{
           									foreach (MimeData piece in mail.Attachments)
             									{
              									pieces = pieces + "^" + piece.SafeFileName;
             									}
          									}
	  								else
          								{
          								pieces = "0^";
	      								}
							 
       							// Must run before RemoveAttachments, which changes mail.
       							File.WriteAllText(Cchemin +mot[1] +".emla",EncryptString(pieces),Encoding.GetEncoding(1252));


   								mail.RemoveAttachments();
           		 				// RenderEml serializes the message as it now stands, without
           		 				// attachments, and that text becomes the .emlc content.
           		 				string emlc = mail.RenderEml();

     							File.WriteAllText(Cchemin + mot[1] + ".eml",EncryptString(eml),Encoding.GetEncoding(1252));
     							File.WriteAllText(Cchemin + mot[1] + ".emlc",EncryptString(emlc),Encoding.GetEncoding(1252));
	 							}

      							}
	      						}
      						}
      					}
       				imap.Close ();
      				uidNoms.Clear();
      				// Normal end of the run: the slot is free for the next EF assignment only
      				// here, after every file has been written.
      				Memo.LOADDOS03 = "0";
		 			}
             	catch
		 			{
					Memo.LOADDOS03 = "0";
				 	}
			});

		// Marks slot 03 busy on the calling thread, so the next EF assignment made right after
		// this call skips it.
		Memo.LOADDOS03 = "1";
		LoadDossier03.Start();
		}
	#endregion

	#region		Telecharge les Fichiers
	/// <summary>
	/// Slot 04, flagged through Memo.LOADDOS04. Select reaches it only while slots 01 to 03 are all
	/// busy.
	/// </summary>
	private void TelAllFichiers04 (string Cchemin,string Cimap,string Cssl,string Cport,string Ccompte,string Cpass,string Cselect,string QtMax)
		{
		LoadDossier04 = new System.Threading.Thread(() =>
			{
			try
				{
      		List<string> uidNoms = new List<string>();
      		int Max = Convert.ToInt32(QtMax);
      		bool trouve = false;
				Imap imap = new Imap();
      		imap.ServerCertificateValidate += imap_ServerCertificateValidate;
      		imap.IDInformation.Contact = "infos@vendor.example";
      		imap.IDInformation.Name = "ValdeZo";
      		imap.IDInformation.Vendor = "www.vendor.example";
      		imap.IDInformation.Version = VPMver;
     		// A port outside the int range or with non-digit characters throws here, and the outer
     		// catch frees the slot.
     		int imapport = Convert.ToInt32(Cport);
					if (Cssl == "0") imap.Connect (Cimap,imapport); 
					if (Cssl == "1") imap.ConnectSSL (Cimap,imapport); 
					if (Cssl == "2")
						{
						// Mode "2" connects in plain text on Cport and then upgrades, so the same
						// port serves both steps.
						imap.Connect (Cimap,imapport);
						imap.StartTLS ();
						}
				try
						{
						imap.UseBestLogin (Ccompte,Cpass);
						}
				catch 
						{
						imap.Close ();
						Memo.LOADDOS04 = "0";
						return;
						}
    			foreach (FolderInfo folder in imap.GetFolders()) 
						{  
						if (folder.CanSelect) 
							{  
							// A match sets trouve but does not stop the loop, so the whole folder
							// list is always scanned.
							if (Cselect == folder.Name) 
								{
								imap.Examine (folder);
								trouve = true;  
								}
							}
						}
				if (trouve == true)
						{
						// The file is opened again on every run, so changes to the list take
						// effect at the next download.
						if (File.Exists(Cchemin + "M4.dat")) 
				 			{
				 			using (StreamReader sr = new StreamReader(Cchemin + "M4.dat"))
								{
				    			String line;
								sr.ReadLine();
								while ((line = sr.ReadLine()) != null)
									{
		   		   	 			string RetValue = DecryptString (line);
		   		  	 			string[] mot = RetValue.Split(new string[] {"^"}, StringSplitOptions.None);
									uidNoms.Add(mot[1] + "^" + mot[0]);
									}
				    			}
				 			}
 			     		List<long> uids = imap.Search(Flag.All);
  						if (Max < 1) Max = 1;
      					// Take stops early when the folder holds fewer UIDs: with 2 messages and
      					// Max 50 only those 2 are fetched, and an empty folder fetches nothing.
      					foreach (long uid in uids.Reverse<long>().Take(Max))
							{
      						string eml = imap.GetMessageByUID (uid);  
     					 	IMail mail = new MailBuilder().CreateFromEml (eml);
							foreach (string uidNom in uidNoms)
		  		  			{
								string[] mot = uidNom.Split(new string[] { "^" }, StringSplitOptions.None);
	  							// mot[0] is the text before the first caret of the swapped entry,
	  							// that is the UID field from M4.dat.
	  							if (mot[0] == uid.ToString())
	  								{
	         						if (!File.Exists(Cchemin + mot[1] + ".emlc"))
	         							{
         								string pieces = mail.Attachments.Count.ToString();
         								if (mail.Attachments.Count > 0)
           									{
           									foreach (MimeData piece in mail.Attachments)
             									{
              									pieces = pieces + "^" + piece.SafeFileName;
             									}
          									}
	  								else
          								{
          								pieces = "0^";
	      								}
							 
       							// Must run before RemoveAttachments, which changes mail.
       							File.WriteAllText(Cchemin +mot[1] +".emla",EncryptString(pieces),Encoding.GetEncoding(1252));


   								// After this call mail has no attachments left, so
   								// mail.Attachments must not be read for the summary below this
   								// point.
   								mail.RemoveAttachments();
           		 				string emlc = mail.RenderEml();

     							File.WriteAllText(Cchemin + mot[1] + ".eml",EncryptString(eml),Encoding.GetEncoding(1252));
     							File.WriteAllText(Cchemin + mot[1] + ".emlc",EncryptString(emlc),Encoding.GetEncoding(1252));
	 							}

      							}
	      						}
      						}
      			     	}
       				// The flag is reset after Close, so the slot is not shown as free while its
       				// connection is still open.
       				imap.Close ();
      				uidNoms.Clear();
      				Memo.LOADDOS04 = "0";
		 			}
             	catch
		 			{
					Memo.LOADDOS04 = "0";
				 	}
			});
		// Set on the calling thread before the thread starts, like every numbered slot.
		Memo.LOADDOS04 = "1";
		LoadDossier04.Start();
		}
	#endregion

	#region		Telecharge les Fichiers
	/// <summary>
	/// Slot 05, flagged through Memo.LOADDOS05. Select reaches it only while slots 01 to 04 are all
	/// busy.
	/// </summary>
	private void TelAllFichiers05 (string Cchemin,string Cimap,string Cssl,string Cport,string Ccompte,string Cpass,string Cselect,string QtMax)
		{
		LoadDossier05 = new System.Threading.Thread(() =>
			{
			try
				{
      			List<string> uidNoms = new List<string>();
      			int Max = Convert.ToInt32(QtMax);
      			bool trouve = false;
				Imap imap = new Imap();
      			imap.ServerCertificateValidate += imap_ServerCertificateValidate;
      			imap.IDInformation.Contact = "infos@vendor.example";
      			imap.IDInformation.Name = "ValdeZo";
      			imap.IDInformation.Vendor = "www.vendor.example";
      			imap.IDInformation.Version = VPMver;
     			int imapport = Convert.ToInt32(Cport);
					if (Cssl == "0") imap.Connect (Cimap,imapport); 
					if (Cssl == "1") imap.ConnectSSL (Cimap,imapport); 
					if (Cssl == "2")
						{
						imap.Connect (Cimap,imapport);
						imap.StartTLS ();
						}
				try
						{
						// UseBestLogin lets the library choose the login method from those the
						// server offers.
						imap.UseBestLogin (Ccompte,Cpass);
						}
				catch 
						{
						imap.Close ();
						Memo.LOADDOS05 = "0";
						return;
						}
    			foreach (FolderInfo folder in imap.GetFolders()) 
						{  
						if (folder.CanSelect) 
							{  
							if (Cselect == folder.Name) 
								{
								imap.Examine (folder);
								trouve = true;  
								}
							}
						}
				if (trouve == true)
						{
						// A missing M4.dat raises no exception; the run goes on with an empty name
						// list.
						if (File.Exists(Cchemin + "M4.dat")) 
				 			{
				 			using (StreamReader sr = new StreamReader(Cchemin + "M4.dat"))
								{
				    			String line;
								sr.ReadLine();
								while ((line = sr.ReadLine()) != null)
									{

		   		   	 			string RetValue = DecryptString (line);
		   		  	 			string[] mot = RetValue.Split(new string[] {"^"}, StringSplitOptions.None);
									uidNoms.Add(mot[1] + "^" + mot[0]);

									}

				    			}
				 			}

 			     		// Flag.All selects every message whatever its flags, so messages marked
 			     		// read or flagged are included.
 			     		List<long> uids = imap.Search(Flag.All);                                                                         // SEARCH BY FLAG

  						if (Max < 1) Max = 1;
      					foreach (long uid in uids.Reverse<long>().Take(Max))
							{
      						string eml = imap.GetMessageByUID (uid);  
     					 	IMail mail = new MailBuilder().CreateFromEml (eml);

							foreach (string uidNom in uidNoms)
		  		  			{
								string[] mot = uidNom.Split(new string[] { "^" }, StringSplitOptions.None);

	  							if (mot[0] == uid.ToString())
	  								{
	         						// Only the .emlc file decides whether to write; .eml and .emla
	         						// are not checked.
	         						if (!File.Exists(Cchemin + mot[1] + ".emlc"))
	         							{
         								string pieces = mail.Attachments.Count.ToString();
         								if (mail.Attachments.Count > 0)
           									{
           									foreach (MimeData piece in mail.Attachments)
             									{
              									pieces = pieces + "^" + piece.SafeFileName;
             									}
          									}
	  								else
          								{
          								pieces = "0^";
	      								}
							 
       							// Must run before RemoveAttachments, which changes mail.
       							File.WriteAllText(Cchemin +mot[1] +".emla",EncryptString(pieces),Encoding.GetEncoding(1252));


   								mail.RemoveAttachments();
           		 				// The rendered text is encrypted as one string, so the whole
           		 				// message is held in memory together with its encrypted and Base64
           		 				// forms.
           		 				string emlc = mail.RenderEml();

     							File.WriteAllText(Cchemin + mot[1] + ".eml",EncryptString(eml),Encoding.GetEncoding(1252));
     							File.WriteAllText(Cchemin + mot[1] + ".emlc",EncryptString(emlc),Encoding.GetEncoding(1252));
	 							}

      							}
	      						}
      						}
      					}

       				imap.Close ();
      				uidNoms.Clear();
      				Memo.LOADDOS05 = "0";
		 			}
             	catch
		 			{
					// An error on one message stops the whole run, and messages after it in the
					// reversed list are not processed.
					Memo.LOADDOS05 = "0";
				 	}
			});

		// Slot 05 counts as busy from here until its thread writes "0".
		Memo.LOADDOS05 = "1";
		LoadDossier05.Start();
		}
	#endregion

	#region		Telecharge les Fichiers
	/// <summary>
	/// Slot 06, flagged through Memo.LOADDOS06. Select reaches it only while slots 01 to 05 are all
	/// busy.
	/// </summary>
	private void TelAllFichiers06 (string Cchemin,string Cimap,string Cssl,string Cport,string Ccompte,string Cpass,string Cselect,string QtMax)
		{
		LoadDossier06 = new System.Threading.Thread(() =>
			{
			try
				{
      			List<string> uidNoms = new List<string>();
      			int Max = Convert.ToInt32(QtMax);
      			bool trouve = false;
				Imap imap = new Imap();
      			imap.ServerCertificateValidate += imap_ServerCertificateValidate;
      			// Set before any connect call, so the ID data is in place for the whole session.
      			imap.IDInformation.Contact = "infos@vendor.example";
      			imap.IDInformation.Name = "ValdeZo";
      			imap.IDInformation.Vendor = "www.vendor.example";
      			imap.IDInformation.Version = VPMver;
     			int imapport = Convert.ToInt32(Cport);
					if (Cssl == "0") imap.Connect (Cimap,imapport); 
					if (Cssl == "1") imap.ConnectSSL (Cimap,imapport); 
					if (Cssl == "2")
						{
						imap.Connect (Cimap,imapport);
						imap.StartTLS ();
						}

				// Wrong credentials, an unsupported login method or a dropped connection all end
				// here the same way.
				try
						{
						imap.UseBestLogin (Ccompte,Cpass);
						}
				catch 
						{
						imap.Close ();
						Memo.LOADDOS06 = "0";
						return;
						}

    			foreach (FolderInfo folder in imap.GetFolders()) 
						{  
						if (folder.CanSelect) 
							{  
							if (Cselect == folder.Name) 
								{
								imap.Examine (folder);
								trouve = true;  
								}
							}
						}

				if (trouve == true)
						{
						// The reader sits in a using block, so the file is released even when a
						// line throws partway through.
						if (File.Exists(Cchemin + "M4.dat")) 
				 			{
				 			using (StreamReader sr = new StreamReader(Cchemin + "M4.dat"))
								{
				    			String line;
								sr.ReadLine();
								while ((line = sr.ReadLine()) != null)
									{
	                     				string RetValue = DecryptString (line);
	                     				string[] mot = RetValue.Split(new string[] {"^"}, StringSplitOptions.None);
									uidNoms.Add(mot[1] + "^" + mot[0]);
									}
				    			}
				 			}

 			     		List<long> uids = imap.Search(Flag.All);                                                                         // SEARCH BY FLAG

  						if (Max < 1) Max = 1;
      					// Because the order is reversed before Take, the limit keeps the last
      					// entries of the search result, not the first ones.
      					foreach (long uid in uids.Reverse<long>().Take(Max))
							{
      						string eml = imap.GetMessageByUID (uid);  
     					 	IMail mail = new MailBuilder().CreateFromEml (eml);

							foreach (string uidNom in uidNoms)
		  		  			{
								string[] mot = uidNom.Split(new string[] { "^" }, StringSplitOptions.None);

	  							if (mot[0] == uid.ToString())
	  								{
	         						// Messages already saved skip the summary, encryption and
	         						// writing here, but they were still downloaded above.
	         						if (!File.Exists(Cchemin + mot[1] + ".emlc"))
	         							{
         								string pieces = mail.Attachments.Count.ToString();
         								if (mail.Attachments.Count > 0)
           									{
           									foreach (MimeData piece in mail.Attachments)
             									{
              									pieces = pieces + "^" + piece.SafeFileName;
             									}
          									}
	  								else
          								{
          								pieces = "0^";
	      								}
							 
       							// Must run before RemoveAttachments, which changes mail.
       							File.WriteAllText(Cchemin +mot[1] +".emla",EncryptString(pieces),Encoding.GetEncoding(1252));


   								mail.RemoveAttachments();
           		 				string emlc = mail.RenderEml();

     							// Each EncryptString call derives the key again, so saving one
     							// message runs the key derivation three times.
     							File.WriteAllText(Cchemin + mot[1] + ".eml",EncryptString(eml),Encoding.GetEncoding(1252));
     							File.WriteAllText(Cchemin + mot[1] + ".emlc",EncryptString(emlc),Encoding.GetEncoding(1252));
	 							}

      							}
	      						}
      						}
      					}

       				imap.Close ();
      				uidNoms.Clear();
      				Memo.LOADDOS06 = "0";
		 			}
             	catch
		 			{
					Memo.LOADDOS06 = "0";
				 	}
			});

		// Slot 06 stays marked busy until its thread resets this flag.
		Memo.LOADDOS06 = "1";
		LoadDossier06.Start();
		}
	#endregion

	#region		Telecharge les Fichiers
	/// <summary>
	/// Slot 07, flagged through Memo.LOADDOS07. Select reaches it only while slots 01 to 06 are all
	/// busy.
	/// </summary>
	private void TelAllFichiers07 (string Cchemin,string Cimap,string Cssl,string Cport,string Ccompte,string Cpass,string Cselect,string QtMax)
		{
		LoadDossier07 = new System.Threading.Thread(() =>
			{
			try
				{
      			List<string> uidNoms = new List<string>();
      			int Max = Convert.ToInt32(QtMax);
      			bool trouve = false;
				Imap imap = new Imap();
      			imap.ServerCertificateValidate += imap_ServerCertificateValidate;
      			imap.IDInformation.Contact = "infos@vendor.example";
      			imap.IDInformation.Name = "ValdeZo";
      			imap.IDInformation.Vendor = "www.vendor.example";
      			imap.IDInformation.Version = VPMver;
     			int imapport = Convert.ToInt32(Cport);
					if (Cssl == "0") imap.Connect (Cimap,imapport); 
					// Mode "1" starts the TLS handshake as soon as the socket opens, before any
					// IMAP exchange.
					if (Cssl == "1") imap.ConnectSSL (Cimap,imapport); 
					if (Cssl == "2")
						{
						imap.Connect (Cimap,imapport);
						imap.StartTLS ();
						}
				try
						{
						imap.UseBestLogin (Ccompte,Cpass);
						}
				catch 
						{
						imap.Close ();
						Memo.LOADDOS07 = "0";
						return;
						}
    			// Runs only after a successful login, so the folder list is never requested on an
    			// unauthenticated session.
    			foreach (FolderInfo folder in imap.GetFolders()) 
						{  
						if (folder.CanSelect) 
							{  
							if (Cselect == folder.Name) 
								{
								imap.Examine (folder);
								trouve = true;  
								}
							}
						}
				if (trouve == true)
						{
						if (File.Exists(Cchemin + "M4.dat")) 
				 			{
				 			using (StreamReader sr = new StreamReader(Cchemin + "M4.dat"))
								{
				    			String line;
								sr.ReadLine();
								while ((line = sr.ReadLine()) != null)
									{
	                     				// Lines must be Base64 made by EncryptString with the same
	                     				// Mdp values; a list written with other values fails to
	                     				// decrypt.
	                     				string RetValue = DecryptString (line);
	                     				string[] mot = RetValue.Split(new string[] {"^"}, StringSplitOptions.None);
									uidNoms.Add(mot[1] + "^" + mot[0]);
									}
				    			}
				 			}
 			     		List<long> uids = imap.Search(Flag.All);                                                                         // SEARCH BY FLAG
  						// The clamp comes after parsing, so QtMax "0" fetches one message, not
  						// none.
  						if (Max < 1) Max = 1;
      					foreach (long uid in uids.Reverse<long>().Take(Max))
							{
      						string eml = imap.GetMessageByUID (uid);  
     					 	IMail mail = new MailBuilder().CreateFromEml (eml);
							foreach (string uidNom in uidNoms)
		  		  			{
								string[] mot = uidNom.Split(new string[] { "^" }, StringSplitOptions.None);
	  							if (mot[0] == uid.ToString())
	  								{
	         						// A file with the same name already in Cchemin, even one saved
	         						// from another folder or account, also blocks writing, since
	         						// only the path and the name form the file name.
	         						if (!File.Exists(Cchemin + mot[1] + ".emlc"))
	         							{
         								string pieces = mail.Attachments.Count.ToString();
         								if (mail.Attachments.Count > 0)
           									{
           									foreach (MimeData piece in mail.Attachments)
             									{
              									pieces = pieces + "^" + piece.SafeFileName;
             									}
          									}
	  								else
          								{
          								pieces = "0^";
	      								}
							 
       							// Must run before RemoveAttachments, which changes mail.
       							File.WriteAllText(Cchemin +mot[1] +".emla",EncryptString(pieces),Encoding.GetEncoding(1252));


   								mail.RemoveAttachments();
           		 				string emlc = mail.RenderEml();

     							File.WriteAllText(Cchemin + mot[1] + ".eml",EncryptString(eml),Encoding.GetEncoding(1252));
     							File.WriteAllText(Cchemin + mot[1] + ".emlc",EncryptString(emlc),Encoding.GetEncoding(1252));
	 							}

      							}
	      						}
      						}
      					}

       				imap.Close ();
      				uidNoms.Clear();
      				Memo.LOADDOS07 = "0";
		 			}
             	catch
		 			{
					Memo.LOADDOS07 = "0";
				 	}
			});

		// Slot 07 is busy from here until its thread writes "0".
		Memo.LOADDOS07 = "1";
		LoadDossier07.Start();
		}
	#endregion

	#region		Telecharge les Fichiers
	/// <summary>
	/// Slot 08, flagged through Memo.LOADDOS08. Select reaches it only while slots 01 to 07 are all
	/// busy.
	/// </summary>
	private void TelAllFichiers08 (string Cchemin,string Cimap,string Cssl,string Cport,string Ccompte,string Cpass,string Cselect,string QtMax)
		{
		LoadDossier08 = new System.Threading.Thread(() =>
			{
			try
				{
      			List<string> uidNoms = new List<string>();
      			int Max = Convert.ToInt32(QtMax);
      			bool trouve = false;
				Imap imap = new Imap();
      			imap.ServerCertificateValidate += imap_ServerCertificateValidate;
      			imap.IDInformation.Contact = "infos@vendor.example";
      			imap.IDInformation.Name = "ValdeZo";
      			imap.IDInformation.Vendor = "www.vendor.example";
      			imap.IDInformation.Version = VPMver;
     			int imapport = Convert.ToInt32(Cport);
					if (Cssl == "0") imap.Connect (Cimap,imapport); 
					if (Cssl == "1") imap.ConnectSSL (Cimap,imapport); 
					if (Cssl == "2")
						{
						// An upgrade failure throws before the login try, so it bypasses the inner
						// catch and Close.
						imap.Connect (Cimap,imapport);
						imap.StartTLS ();
						}
				try
						{
						imap.UseBestLogin (Ccompte,Cpass);
						}
				catch 
						{
						imap.Close ();
						Memo.LOADDOS08 = "0";
						return;
						}
    			foreach (FolderInfo folder in imap.GetFolders()) 
						{  
						if (folder.CanSelect) 
							{  
							if (Cselect == folder.Name) 
								{
								// Examine replaces any folder opened by an earlier match in this
								// loop.
								imap.Examine (folder);
								trouve = true;  
								}
							}
						}
				if (trouve == true)
						{
						if (File.Exists(Cchemin + "M4.dat")) 
				 			{
				 			using (StreamReader sr = new StreamReader(Cchemin + "M4.dat"))
								{
				    			String line;
								sr.ReadLine();
								while ((line = sr.ReadLine()) != null)
									{
	                     				string RetValue = DecryptString (line);
	                     				// mot has a second element only if the decrypted line
	                     				// holds a caret; otherwise the next line throws.
	                     				string[] mot = RetValue.Split(new string[] {"^"}, StringSplitOptions.None);
									uidNoms.Add(mot[1] + "^" + mot[0]);
									}
				    			}
				 			}
 			     		List<long> uids = imap.Search(Flag.All);                                                                         // SEARCH BY FLAG
  						if (Max < 1) Max = 1;
      					foreach (long uid in uids.Reverse<long>().Take(Max))
							{
      						string eml = imap.GetMessageByUID (uid);  
     					 	// CreateFromEml parses the raw text into a message whose Attachments
     					 	// collection is read below.
     					 	IMail mail = new MailBuilder().CreateFromEml (eml);
							foreach (string uidNom in uidNoms)
		  		  			{
								string[] mot = uidNom.Split(new string[] { "^" }, StringSplitOptions.None);
	  							if (mot[0] == uid.ToString())
	  								{
	         						if (!File.Exists(Cchemin + mot[1] + ".emlc"))
	         							{
         								string pieces = mail.Attachments.Count.ToString();
         								if (mail.Attachments.Count > 0)
           									{
           									foreach (MimeData piece in mail.Attachments)
             									{
              									pieces = pieces + "^" + piece.SafeFileName;
             									}
          									}
	  								else
          								{
          								// Example: a message without attachments gives an .emla
          								// that decrypts to "0^", and one with only report.pdf
          								// gives "1^report.pdf".
          								pieces = "0^";
	      								}
							 
       							// Must run before RemoveAttachments, which changes mail.
       							File.WriteAllText(Cchemin +mot[1] +".emla",EncryptString(pieces),Encoding.GetEncoding(1252));


   								mail.RemoveAttachments();
           		 				string emlc = mail.RenderEml();

     							File.WriteAllText(Cchemin + mot[1] + ".eml",EncryptString(eml),Encoding.GetEncoding(1252));
     							File.WriteAllText(Cchemin + mot[1] + ".emlc",EncryptString(emlc),Encoding.GetEncoding(1252));
	 							}

      							}
	      						}
      						}
      					}

       				imap.Close ();
      				uidNoms.Clear();
      				Memo.LOADDOS08 = "0";
		 			}
             	catch
		 			{
					Memo.LOADDOS08 = "0";
				 	}
			});

		// Slot 08 is busy from here until its thread writes "0".
		Memo.LOADDOS08 = "1";
		LoadDossier08.Start();
		}
	#endregion

	#region		Telecharge les Fichiers
	/// <summary>
	/// Slot 09, flagged through Memo.LOADDOS09. Select reaches it only while slots 01 to 08 are all
	/// busy.
	/// </summary>
	private void TelAllFichiers09 (string Cchemin,string Cimap,string Cssl,string Cport,string Ccompte,string Cpass,string Cselect,string QtMax)
		{
		LoadDossier09 = new System.Threading.Thread(() =>
			{
			try
				{
      			List<string> uidNoms = new List<string>();
      			int Max = Convert.ToInt32(QtMax);
      			bool trouve = false;
				Imap imap = new Imap();
      			imap.ServerCertificateValidate += imap_ServerCertificateValidate;
      			imap.IDInformation.Contact = "infos@vendor.example";
      			imap.IDInformation.Name = "ValdeZo";
      			imap.IDInformation.Vendor = "www.vendor.example";
      			imap.IDInformation.Version = VPMver;
     			int imapport = Convert.ToInt32(Cport);
					if (Cssl == "0") imap.Connect (Cimap,imapport); 
					if (Cssl == "1") imap.ConnectSSL (Cimap,imapport); 
					if (Cssl == "2")
						{
						imap.Connect (Cimap,imapport);
						imap.StartTLS ();
						}
				try
						{
						// Account and password are used exactly as split from the EF string,
						// without trimming.
						imap.UseBestLogin (Ccompte,Cpass);
						}
				catch 
						{
						imap.Close ();
						Memo.LOADDOS09 = "0";
						return;
						}
    			foreach (FolderInfo folder in imap.GetFolders()) 
						{  
						if (folder.CanSelect) 
							{  
							if (Cselect == folder.Name) 
								{
								imap.Examine (folder);
								trouve = true;  
								}
							}
						}
				if (trouve == true)
						{
						if (File.Exists(Cchemin + "M4.dat")) 
				 			{
				 			using (StreamReader sr = new StreamReader(Cchemin + "M4.dat"))
								{
				    			String line;
								// Because this line is skipped before the loop, the first line of
								// the file is never decrypted.
								sr.ReadLine();
								while ((line = sr.ReadLine()) != null)
									{
	                     				string RetValue = DecryptString (line);
	                     				string[] mot = RetValue.Split(new string[] {"^"}, StringSplitOptions.None);
									uidNoms.Add(mot[1] + "^" + mot[0]);
									}
				    			}
				 			}
 			     		List<long> uids = imap.Search(Flag.All);                                                                         // SEARCH BY FLAG
  						if (Max < 1) Max = 1;
      					// Max counts fetched messages, not saved ones: UIDs missing from the list
      					// still use up the limit.
      					foreach (long uid in uids.Reverse<long>().Take(Max))
							{
      						string eml = imap.GetMessageByUID (uid);  
     					 	IMail mail = new MailBuilder().CreateFromEml (eml);
							foreach (string uidNom in uidNoms)
		  		  			{
								string[] mot = uidNom.Split(new string[] { "^" }, StringSplitOptions.None);
	  							if (mot[0] == uid.ToString())
	  								{
	         						if (!File.Exists(Cchemin + mot[1] + ".emlc"))
	         							{
         								string pieces = mail.Attachments.Count.ToString();
         								// The count is either above zero or zero, so pieces is
         								// replaced only by the else branch.
         								if (mail.Attachments.Count > 0)
           									{
           									foreach (MimeData piece in mail.Attachments)
             									{
              									pieces = pieces + "^" + piece.SafeFileName;
             									}
          									}
	  								else
          								{
          								pieces = "0^";
	      								}
							 
       							// Must run before RemoveAttachments, which changes mail.
       							File.WriteAllText(Cchemin +mot[1] +".emla",EncryptString(pieces),Encoding.GetEncoding(1252));


   								mail.RemoveAttachments();
           		 				string emlc = mail.RenderEml();

     							// Text from EncryptString is Base64 or "Error", so only ASCII
     							// characters reach the 1252 encoder.
     							File.WriteAllText(Cchemin + mot[1] + ".eml",EncryptString(eml),Encoding.GetEncoding(1252));
     							File.WriteAllText(Cchemin + mot[1] + ".emlc",EncryptString(emlc),Encoding.GetEncoding(1252));
	 							}

      							}
	      						}
      						}
      					}

       				imap.Close ();
      				uidNoms.Clear();
      				Memo.LOADDOS09 = "0";
		 			}
             	catch
		 			{
					Memo.LOADDOS09 = "0";
				 	}
			});

		// Slot 09 is busy from here until its thread writes "0".
		Memo.LOADDOS09 = "1";
		LoadDossier09.Start();
		}
	#endregion

	#region		Telecharge les Fichiers
	/// <summary>
	/// Slot 10, flagged through Memo.LOADDOS10. Select reaches it only while slots 01 to 09 are all
	/// busy.
	/// </summary>
	private void TelAllFichiers10 (string Cchemin,string Cimap,string Cssl,string Cport,string Ccompte,string Cpass,string Cselect,string QtMax)
		{
		LoadDossier10 = new System.Threading.Thread(() =>
			{
			try
				{
      			List<string> uidNoms = new List<string>();
      			int Max = Convert.ToInt32(QtMax);
      			bool trouve = false;
				Imap imap = new Imap();
      			imap.ServerCertificateValidate += imap_ServerCertificateValidate;
      			imap.IDInformation.Contact = "infos@vendor.example";
      			imap.IDInformation.Name = "ValdeZo";
      			imap.IDInformation.Vendor = "www.vendor.example";
      			imap.IDInformation.Version = VPMver;
     			int imapport = Convert.ToInt32(Cport);
					if (Cssl == "0") imap.Connect (Cimap,imapport); 
					if (Cssl == "1") imap.ConnectSSL (Cimap,imapport); 
					if (Cssl == "2")
						{
						imap.Connect (Cimap,imapport);
						imap.StartTLS ();
						}
				// Login runs before the folder listing, so a failed login never reads M4.dat or
				// writes any message file.
				try
						{
						imap.UseBestLogin (Ccompte,Cpass);
						}
				catch 
						{
						imap.Close ();
						Memo.LOADDOS10 = "0";
						return;
						}
    			foreach (FolderInfo folder in imap.GetFolders()) 
						{  
						if (folder.CanSelect) 
							{  
							if (Cselect == folder.Name) 
								{
								imap.Examine (folder);
								trouve = true;  
								}
							}
						}
				if (trouve == true)
						{
						if (File.Exists(Cchemin + "M4.dat")) 
				 			{
				 			using (StreamReader sr = new StreamReader(Cchemin + "M4.dat"))
								{
				    			String line;
								sr.ReadLine();
								while ((line = sr.ReadLine()) != null)
									{
	                     				string RetValue = DecryptString (line);
	                     				string[] mot = RetValue.Split(new string[] {"^"}, StringSplitOptions.None);
									uidNoms.Add(mot[1] + "^" + mot[0]);
									}
				    			}
				 			}
 			     		// The search yields UIDs, not sequence numbers, which is what
 			     		// GetMessageByUID below expects.
 			     		List<long> uids = imap.Search(Flag.All);                                                                         // SEARCH BY FLAG
  						if (Max < 1) Max = 1;
      					foreach (long uid in uids.Reverse<long>().Take(Max))
							{
      						string eml = imap.GetMessageByUID (uid);  
     					 	IMail mail = new MailBuilder().CreateFromEml (eml);
							foreach (string uidNom in uidNoms)
		  		  			{
								string[] mot = uidNom.Split(new string[] { "^" }, StringSplitOptions.None);
	  							if (mot[0] == uid.ToString())
	  								{
	         						// The path is built by concatenation: "C:\data\" + "Doc7" +
	         						// ".emlc" gives "C:\data\Doc7.emlc".
	         						if (!File.Exists(Cchemin + mot[1] + ".emlc"))
	         							{
         								string pieces = mail.Attachments.Count.ToString();
         								if (mail.Attachments.Count > 0)
           									{
           									foreach (MimeData piece in mail.Attachments)
             									{
              									pieces = pieces + "^" + piece.SafeFileName;
             									}
          									}
	  								else
          								{
          								pieces = "0^";
	      								}
							 
       							// Must run before RemoveAttachments, which changes mail.
       							File.WriteAllText(Cchemin +mot[1] +".emla",EncryptString(pieces),Encoding.GetEncoding(1252));


   								mail.RemoveAttachments();
           		 				string emlc = mail.RenderEml();

     							// The raw text written here is what the server sent; nothing done
     							// to the parsed message changes it.
     							File.WriteAllText(Cchemin + mot[1] + ".eml",EncryptString(eml),Encoding.GetEncoding(1252));
     							File.WriteAllText(Cchemin + mot[1] + ".emlc",EncryptString(emlc),Encoding.GetEncoding(1252));
	 							}

      							}
	      						}
      						}
      					}

       				imap.Close ();
      				uidNoms.Clear();
      				Memo.LOADDOS10 = "0";
		 			}
             	catch
		 			{
					Memo.LOADDOS10 = "0";
				 	}
			});

		// Slot 10 is busy from here until its thread writes "0".
		Memo.LOADDOS10 = "1";
		LoadDossier10.Start();
		}
	#endregion

	#region		Telecharge les Fichiers
	/// <summary>
	/// Slot 11, flagged through Memo.LOADDOS11. Select reaches it only while slots 01 to 10 are all
	/// busy.
	/// </summary>
	private void TelAllFichiers11 (string Cchemin,string Cimap,string Cssl,string Cport,string Ccompte,string Cpass,string Cselect,string QtMax)
		{
		LoadDossier11 = new System.Threading.Thread(() =>
			{
			try
				{
      			List<string> uidNoms = new List<string>();
      			int Max = Convert.ToInt32(QtMax);
      			bool trouve = false;
				Imap imap = new Imap();
      			imap.ServerCertificateValidate += imap_ServerCertificateValidate;
      			imap.IDInformation.Contact = "infos@vendor.example";
      			imap.IDInformation.Name = "ValdeZo";
      			imap.IDInformation.Vendor = "www.vendor.example";
      			imap.IDInformation.Version = VPMver;
     			int imapport = Convert.ToInt32(Cport);
					if (Cssl == "0") imap.Connect (Cimap,imapport); 
					if (Cssl == "1") imap.ConnectSSL (Cimap,imapport); 
					if (Cssl == "2")
						{
						imap.Connect (Cimap,imapport);
						imap.StartTLS ();
						}
				try
						{
						// If the connection drops during login, Close may throw as well; that
						// exception goes to the outer catch, which still frees LOADDOS11.
						imap.UseBestLogin (Ccompte,Cpass);
						}
				catch 
						{
						imap.Close ();
						Memo.LOADDOS11 = "0";
						return;
						}
    			foreach (FolderInfo folder in imap.GetFolders()) 
						{  
						if (folder.CanSelect) 
							{  
							if (Cselect == folder.Name) 
								{
								imap.Examine (folder);
								trouve = true;  
								}
							}
						}
				if (trouve == true)
						{
						if (File.Exists(Cchemin + "M4.dat")) 
				 			{
				 			using (StreamReader sr = new StreamReader(Cchemin + "M4.dat"))
								{
				    			String line;
								sr.ReadLine();
								while ((line = sr.ReadLine()) != null)
									{
	                     				string RetValue = DecryptString (line);
	                     				string[] mot = RetValue.Split(new string[] {"^"}, StringSplitOptions.None);
									uidNoms.Add(mot[1] + "^" + mot[0]);
									}
				    			}
				 			}
 			     		List<long> uids = imap.Search(Flag.All);                                                                         // SEARCH BY FLAG
  						if (Max < 1) Max = 1;
      					foreach (long uid in uids.Reverse<long>().Take(Max))
							{
      						string eml = imap.GetMessageByUID (uid);  
     					 	// The message is parsed once per UID, outside the entry loop, so a UID
     					 	// listed several times is parsed only once.
     					 	IMail mail = new MailBuilder().CreateFromEml (eml);
							foreach (string uidNom in uidNoms)
		  		  			{
								string[] mot = uidNom.Split(new string[] { "^" }, StringSplitOptions.None);
	  							if (mot[0] == uid.ToString())
	  								{
	         						if (!File.Exists(Cchemin + mot[1] + ".emlc"))
	         							{
         								string pieces = mail.Attachments.Count.ToString();
         								if (mail.Attachments.Count > 0)
           									{
           									foreach (MimeData piece in mail.Attachments)
             									{
              									// Names are appended in the order of
              									// mail.Attachments.
              									pieces = pieces + "^" + piece.SafeFileName;
             									}
          									}
	  								else
          								{
          								pieces = "0^";
	      								}
							 
       							// Must run before RemoveAttachments, which changes mail.
       							File.WriteAllText(Cchemin +mot[1] +".emla",EncryptString(pieces),Encoding.GetEncoding(1252));


   								mail.RemoveAttachments();
           		 				string emlc = mail.RenderEml();

     							File.WriteAllText(Cchemin + mot[1] + ".eml",EncryptString(eml),Encoding.GetEncoding(1252));
     							File.WriteAllText(Cchemin + mot[1] + ".emlc",EncryptString(emlc),Encoding.GetEncoding(1252));
	 							}

      							}
	      						}
      						}
      					}

       				imap.Close ();
      				uidNoms.Clear();
      				Memo.LOADDOS11 = "0";
		 			}
             	catch
		 			{
					Memo.LOADDOS11 = "0";
				 	}
			});

		// Slot 11 is busy from here until its thread writes "0".
		Memo.LOADDOS11 = "1";
		LoadDossier11.Start();
		}
	#endregion

	#region		Telecharge les Fichiers
	/// <summary>
	/// Slot 12, flagged through Memo.LOADDOS12. Select reaches it only while slots 01 to 11 are all
	/// busy.
	/// </summary>
	private void TelAllFichiers12 (string Cchemin,string Cimap,string Cssl,string Cport,string Ccompte,string Cpass,string Cselect,string QtMax)
		{
		LoadDossier12 = new System.Threading.Thread(() =>
			{
			try
				{
      			List<string> uidNoms = new List<string>();
      			int Max = Convert.ToInt32(QtMax);
      			bool trouve = false;
				Imap imap = new Imap();
      			imap.ServerCertificateValidate += imap_ServerCertificateValidate;
      			imap.IDInformation.Contact = "infos@vendor.example";
      			imap.IDInformation.Name = "ValdeZo";
      			imap.IDInformation.Vendor = "www.vendor.example";
      			imap.IDInformation.Version = VPMver;
     			int imapport = Convert.ToInt32(Cport);
					if (Cssl == "0") imap.Connect (Cimap,imapport); 
					if (Cssl == "1") imap.ConnectSSL (Cimap,imapport); 
					if (Cssl == "2")
						{
						imap.Connect (Cimap,imapport);
						imap.StartTLS ();
						}
				try
						{
						imap.UseBestLogin (Ccompte,Cpass);
						}
				catch 
						{
						imap.Close ();
						Memo.LOADDOS12 = "0";
						return;
						}
    			// If no folder matches, trouve stays false and the run closes without searching,
    			// which is what happens with a misspelled Cselect.
    			foreach (FolderInfo folder in imap.GetFolders()) 
						{  
						if (folder.CanSelect) 
							{  
							if (Cselect == folder.Name) 
								{
								imap.Examine (folder);
								trouve = true;  
								}
							}
						}
				if (trouve == true)
						{
						if (File.Exists(Cchemin + "M4.dat")) 
				 			{
				 			using (StreamReader sr = new StreamReader(Cchemin + "M4.dat"))
								{
				    			String line;
								sr.ReadLine();
								while ((line = sr.ReadLine()) != null)
									{
	                     				string RetValue = DecryptString (line);
	                     				string[] mot = RetValue.Split(new string[] {"^"}, StringSplitOptions.None);
									// Only the first two caret fields of each line are used, and
									// their order is swapped.
									uidNoms.Add(mot[1] + "^" + mot[0]);
									}
				    			}
				 			}
 			     		List<long> uids = imap.Search(Flag.All);                                                                         // SEARCH BY FLAG
  						if (Max < 1) Max = 1;
      					foreach (long uid in uids.Reverse<long>().Take(Max))
							{
      						string eml = imap.GetMessageByUID (uid);  
     					 	IMail mail = new MailBuilder().CreateFromEml (eml);
							foreach (string uidNom in uidNoms)
		  		  			{
								string[] mot = uidNom.Split(new string[] { "^" }, StringSplitOptions.None);
	  							if (mot[0] == uid.ToString())
	  								{
	         						if (!File.Exists(Cchemin + mot[1] + ".emlc"))
	         							{
         								string pieces = mail.Attachments.Count.ToString();
         								if (mail.Attachments.Count > 0)
           									{
           									foreach (MimeData piece in mail.Attachments)
             									{
              									pieces = pieces + "^" + piece.SafeFileName;
             									}
          									}
	  								else
          								{
          								pieces = "0^";
	      								}
							 
       							// Must run before RemoveAttachments, which changes mail.
       							File.WriteAllText(Cchemin +mot[1] +".emla",EncryptString(pieces),Encoding.GetEncoding(1252));


   								mail.RemoveAttachments();
           		 				string emlc = mail.RenderEml();

     							// The full message is encrypted as one string and written over any
     							// older .eml with the same name.
     							File.WriteAllText(Cchemin + mot[1] + ".eml",EncryptString(eml),Encoding.GetEncoding(1252));
     							File.WriteAllText(Cchemin + mot[1] + ".emlc",EncryptString(emlc),Encoding.GetEncoding(1252));
	 							}

      							}
	      						}
      						}
      					}

       				imap.Close ();
      				uidNoms.Clear();
      				Memo.LOADDOS12 = "0";
		 			}
             	catch
		 			{
					Memo.LOADDOS12 = "0";
				 	}
			});

		// Slot 12 is busy from here until its thread writes "0".
		Memo.LOADDOS12 = "1";
		LoadDossier12.Start();
		}
	#endregion

	#region		Telecharge les Fichiers
	/// <summary>
	/// Slot 13, flagged through Memo.LOADDOS13. Select reaches it only while slots 01 to 12 are all
	/// busy.
	/// </summary>
	private void TelAllFichiers13 (string Cchemin,string Cimap,string Cssl,string Cport,string Ccompte,string Cpass,string Cselect,string QtMax)
		{
		LoadDossier13 = new System.Threading.Thread(() =>
			{
			try
				{
      			List<string> uidNoms = new List<string>();
      			int Max = Convert.ToInt32(QtMax);
      			bool trouve = false;
				Imap imap = new Imap();
      			imap.ServerCertificateValidate += imap_ServerCertificateValidate;
      			imap.IDInformation.Contact = "infos@vendor.example";
      			imap.IDInformation.Name = "ValdeZo";
      			imap.IDInformation.Vendor = "www.vendor.example";
      			imap.IDInformation.Version = VPMver;
     			int imapport = Convert.ToInt32(Cport);
					if (Cssl == "0") imap.Connect (Cimap,imapport); 
					if (Cssl == "1") imap.ConnectSSL (Cimap,imapport); 
					if (Cssl == "2")
						{
						imap.Connect (Cimap,imapport);
						imap.StartTLS ();
						}

				try
						{
						imap.UseBestLogin (Ccompte,Cpass);
						}
				catch 
						{
						imap.Close ();
						Memo.LOADDOS13 = "0";
						return;
						}

    			// The folder list is requested only after login and Cssl handling have succeeded.
    			foreach (FolderInfo folder in imap.GetFolders()) 
						{  
						if (folder.CanSelect) 
							{  
							if (Cselect == folder.Name) 
								{
								imap.Examine (folder);
								trouve = true;  
								}
							}
						}

				if (trouve == true)
						{
						if (File.Exists(Cchemin + "M4.dat")) 
				 			{
				 			using (StreamReader sr = new StreamReader(Cchemin + "M4.dat"))
								{
				    			String line;
								sr.ReadLine();
								while ((line = sr.ReadLine()) != null)
									{
	                     				string RetValue = DecryptString (line);
	                     				string[] mot = RetValue.Split(new string[] {"^"}, StringSplitOptions.None);
									// Each entry has the form "uid^name", which the matching loop
									// below splits again.
									uidNoms.Add(mot[1] + "^" + mot[0]);
									}
				    			}
				 			}

 			     		List<long> uids = imap.Search(Flag.All);                                                                         // SEARCH BY FLAG

  						if (Max < 1) Max = 1;
      					foreach (long uid in uids.Reverse<long>().Take(Max))
							{
      						string eml = imap.GetMessageByUID (uid);  
     					 	IMail mail = new MailBuilder().CreateFromEml (eml);

							foreach (string uidNom in uidNoms)
		  		  			{
								string[] mot = uidNom.Split(new string[] { "^" }, StringSplitOptions.None);

	  							// Matching needs exact string equality, so "4521" and "4521 "
	  							// differ.
	  							if (mot[0] == uid.ToString())
	  								{
	         						if (!File.Exists(Cchemin + mot[1] + ".emlc"))
	         							{
         								string pieces = mail.Attachments.Count.ToString();
         								if (mail.Attachments.Count > 0)
           									{
           									foreach (MimeData piece in mail.Attachments)
             									{
              									pieces = pieces + "^" + piece.SafeFileName;
             									}
          									}
	  								else
          								{
          								pieces = "0^";
	      								}
							 
       							// Must run before RemoveAttachments, which changes mail.
       							File.WriteAllText(Cchemin +mot[1] +".emla",EncryptString(pieces),Encoding.GetEncoding(1252));


   								mail.RemoveAttachments();
           		 				string emlc = mail.RenderEml();

     							// The three writes happen one after another with no rollback; a
     							// failure between them leaves some files and goes to the outer
     							// catch.
     							File.WriteAllText(Cchemin + mot[1] + ".eml",EncryptString(eml),Encoding.GetEncoding(1252));
     							File.WriteAllText(Cchemin + mot[1] + ".emlc",EncryptString(emlc),Encoding.GetEncoding(1252));
	 							}

      							}
	      						}
      						}
      					}

       				imap.Close ();
      				uidNoms.Clear();
      				Memo.LOADDOS13 = "0";
		 			}
             	catch
		 			{
					Memo.LOADDOS13 = "0";
				 	}
			});

		// Slot 13 is busy from here until its thread writes "0".
		Memo.LOADDOS13 = "1";
		LoadDossier13.Start();
		}
	#endregion

	#region		Telecharge les Fichiers
	/// <summary>
	/// Slot 14, flagged through Memo.LOADDOS14. Select reaches it only while slots 01 to 13 are all
	/// busy.
	/// </summary>
	private void TelAllFichiers14 (string Cchemin,string Cimap,string Cssl,string Cport,string Ccompte,string Cpass,string Cselect,string QtMax)
		{
		LoadDossier14 = new System.Threading.Thread(() =>
			{
			try
				{
      			List<string> uidNoms = new List<string>();
      			int Max = Convert.ToInt32(QtMax);
      			bool trouve = false;
				Imap imap = new Imap();
      			imap.ServerCertificateValidate += imap_ServerCertificateValidate;
      			imap.IDInformation.Contact = "infos@vendor.example";
      			imap.IDInformation.Name = "ValdeZo";
      			imap.IDInformation.Vendor = "www.vendor.example";
      			imap.IDInformation.Version = VPMver;
     			int imapport = Convert.ToInt32(Cport);
					if (Cssl == "0") imap.Connect (Cimap,imapport); 
					if (Cssl == "1") imap.ConnectSSL (Cimap,imapport); 
					if (Cssl == "2")
						{
						imap.Connect (Cimap,imapport);
						imap.StartTLS ();
						}
				try
						{
						// Credentials come straight from the EF string, fields five and six.
						imap.UseBestLogin (Ccompte,Cpass);
						}
				catch 
						{
						imap.Close ();
						Memo.LOADDOS14 = "0";
						return;
						}
    			foreach (FolderInfo folder in imap.GetFolders()) 
						{  
						if (folder.CanSelect) 
							{  
							if (Cselect == folder.Name) 
								{
								imap.Examine (folder);
								trouve = true;  
								}
							}
						}
				if (trouve == true)
						{
						if (File.Exists(Cchemin + "M4.dat")) 
				 			{
				 			using (StreamReader sr = new StreamReader(Cchemin + "M4.dat"))
								{
				    			String line;
								sr.ReadLine();
								while ((line = sr.ReadLine()) != null)
									{
	                     				string RetValue = DecryptString (line);
	                     				string[] mot = RetValue.Split(new string[] {"^"}, StringSplitOptions.None);
									uidNoms.Add(mot[1] + "^" + mot[0]);
									}
				    			}
				 			}
 			     		List<long> uids = imap.Search(Flag.All);                                                                         // SEARCH BY FLAG
  						// Raising Max to 1 means an empty or negative limit never skips the newest
  						// message.
  						if (Max < 1) Max = 1;
      					foreach (long uid in uids.Reverse<long>().Take(Max))
							{
      						string eml = imap.GetMessageByUID (uid);  
     					 	IMail mail = new MailBuilder().CreateFromEml (eml);
							foreach (string uidNom in uidNoms)
		  		  			{
								string[] mot = uidNom.Split(new string[] { "^" }, StringSplitOptions.None);
	  							if (mot[0] == uid.ToString())
	  								{
	         						if (!File.Exists(Cchemin + mot[1] + ".emlc"))
	         							{
         								string pieces = mail.Attachments.Count.ToString();
         								if (mail.Attachments.Count > 0)
           									{
           									foreach (MimeData piece in mail.Attachments)
             									{
              									pieces = pieces + "^" + piece.SafeFileName;
             									}
          									}
	  								else
          								{
          								pieces = "0^";
	      								}
							 
       							// Must run before RemoveAttachments, which changes mail.
       							File.WriteAllText(Cchemin +mot[1] +".emla",EncryptString(pieces),Encoding.GetEncoding(1252));


   								// Strips the attachments only after the .emla summary has been
   								// written from the full attachment list.
   								mail.RemoveAttachments();
           		 				string emlc = mail.RenderEml();

     							File.WriteAllText(Cchemin + mot[1] + ".eml",EncryptString(eml),Encoding.GetEncoding(1252));
     							File.WriteAllText(Cchemin + mot[1] + ".emlc",EncryptString(emlc),Encoding.GetEncoding(1252));
	 							}

      							}
	      						}
      						}
      					}

       				imap.Close ();
      				uidNoms.Clear();
      				Memo.LOADDOS14 = "0";
		 			}
             	catch
		 			{
					Memo.LOADDOS14 = "0";
				 	}
			});

		// Slot 14 is busy from here until its thread writes "0".
		Memo.LOADDOS14 = "1";
		LoadDossier14.Start();
		}
	#endregion

	#region		Telecharge les Fichiers
	/// <summary>
	/// Slot 15, the last numbered slot, flagged through Memo.LOADDOS15. When it is busy too, Select
	/// falls back to the overflow run.
	/// </summary>
	private void TelAllFichiers15 (string Cchemin,string Cimap,string Cssl,string Cport,string Ccompte,string Cpass,string Cselect,string QtMax)
		{
		LoadDossier15 = new System.Threading.Thread(() =>
			{
			try
				{
      			List<string> uidNoms = new List<string>();
      			int Max = Convert.ToInt32(QtMax);
      			bool trouve = false;
				Imap imap = new Imap();
      			imap.ServerCertificateValidate += imap_ServerCertificateValidate;
      			imap.IDInformation.Contact = "infos@vendor.example";
      			imap.IDInformation.Name = "ValdeZo";
      			imap.IDInformation.Vendor = "www.vendor.example";
      			imap.IDInformation.Version = VPMver;
     			int imapport = Convert.ToInt32(Cport);
					if (Cssl == "0") imap.Connect (Cimap,imapport); 
					if (Cssl == "1") imap.ConnectSSL (Cimap,imapport); 
					if (Cssl == "2")
						{
						imap.Connect (Cimap,imapport);
						imap.StartTLS ();
						}
				try
						{
						imap.UseBestLogin (Ccompte,Cpass);
						}
				catch 
						{
						imap.Close ();
						Memo.LOADDOS15 = "0";
						return;
						}
    			foreach (FolderInfo folder in imap.GetFolders()) 
						{  
						if (folder.CanSelect) 
							{  
							if (Cselect == folder.Name) 
								{
								// Examining a later match moves the open folder to it, so the
								// search always runs on the last match.
								imap.Examine (folder);
								trouve = true;  
								}
							}
						}
				if (trouve == true)
						{
						if (File.Exists(Cchemin + "M4.dat")) 
				 			{
				 			using (StreamReader sr = new StreamReader(Cchemin + "M4.dat"))
								{
				    			String line;
								sr.ReadLine();
								while ((line = sr.ReadLine()) != null)
									{
	                     				string RetValue = DecryptString (line);
	                     				string[] mot = RetValue.Split(new string[] {"^"}, StringSplitOptions.None);
									uidNoms.Add(mot[1] + "^" + mot[0]);
									}
				    			}
				 			}
 			     		List<long> uids = imap.Search(Flag.All);                                                                         // SEARCH BY FLAG
  						if (Max < 1) Max = 1;
      					// Example: with 30 UIDs and QtMax "5", only the last five entries of the
      					// search result are fetched.
      					foreach (long uid in uids.Reverse<long>().Take(Max))
							{
      						string eml = imap.GetMessageByUID (uid);  
     					 	IMail mail = new MailBuilder().CreateFromEml (eml);
							foreach (string uidNom in uidNoms)
		  		  			{
								string[] mot = uidNom.Split(new string[] { "^" }, StringSplitOptions.None);
	  							if (mot[0] == uid.ToString())
	  								{
	         						if (!File.Exists(Cchemin + mot[1] + ".emlc"))
	         							{
         								string pieces = mail.Attachments.Count.ToString();
         								if (mail.Attachments.Count > 0)
           									{
           									foreach (MimeData piece in mail.Attachments)
             									{
              									pieces = pieces + "^" + piece.SafeFileName;
             									}
          									}
	  								else
          								{
          								pieces = "0^";
	      								}
							 
       							// Must run before RemoveAttachments, which changes mail.
       							File.WriteAllText(Cchemin +mot[1] +".emla",EncryptString(pieces),Encoding.GetEncoding(1252));


   								mail.RemoveAttachments();
           		 				string emlc = mail.RenderEml();

     							// The summary, full copy and stripped copy for one message all
     							// share the base name mot[1].
     							File.WriteAllText(Cchemin + mot[1] + ".eml",EncryptString(eml),Encoding.GetEncoding(1252));
     							File.WriteAllText(Cchemin + mot[1] + ".emlc",EncryptString(emlc),Encoding.GetEncoding(1252));
	 							}

      							}
	      						}
      						}
      					}

       				imap.Close ();
      				uidNoms.Clear();
      				Memo.LOADDOS15 = "0";
		 			}
             	catch
		 			{
					Memo.LOADDOS15 = "0";
				 	}
			});

		// Slot 15 is busy from here until its thread writes "0".
		Memo.LOADDOS15 = "1";
		LoadDossier15.Start();
		}
	#endregion

	#region		Telecharge les Fichiers
	/// <summary>
	/// The overflow run: the same steps as the numbered slots, but no Memo flag is set or cleared,
	/// so nothing records that it is running.
	/// </summary>
	private void TelAllFichiersPl (string Cchemin,string Cimap,string Cssl,string Cport,string Ccompte,string Cpass,string Cselect,string QtMax)
		{
		LoadDossierPl = new System.Threading.Thread(() =>
			{
			try
				{
      			List<string> uidNoms = new List<string>();
      			int Max = Convert.ToInt32(QtMax);
      			bool trouve = false;
				Imap imap = new Imap();
      			imap.ServerCertificateValidate += imap_ServerCertificateValidate;
      			imap.IDInformation.Contact = "infos@vendor.example";
      			imap.IDInformation.Name = "ValdeZo";
      			imap.IDInformation.Vendor = "www.vendor.example";
      			imap.IDInformation.Version = VPMver;
     			int imapport = Convert.ToInt32(Cport);
					if (Cssl == "0") imap.Connect (Cimap,imapport); 
					if (Cssl == "1") imap.ConnectSSL (Cimap,imapport); 

					if (Cssl == "2")
						{
						imap.Connect (Cimap,imapport);
						imap.StartTLS ();
						}

					try
						{
						imap.UseBestLogin (Ccompte,Cpass);  
						}
					catch 
						{
						// There is no flag to reset here, so the thread only closes the connection
						// and ends.
						imap.Close ();
						return;
						}

					foreach (FolderInfo folder in imap.GetFolders()) 
						{  
						if (folder.CanSelect) 
							{  
							if (Cselect == folder.Name) 
								{
								imap.Examine (folder);
								trouve = true;  
								}
							}
						}

					if (trouve == true)
						{
						if (File.Exists(Cchemin + "M4.dat")) 
				 			{
				 			using (StreamReader sr = new StreamReader(Cchemin + "M4.dat"))
								{
				    			String line;
								sr.ReadLine();
								while ((line = sr.ReadLine()) != null)
									{
                     				string RetValue = DecryptString (line);
                     				string[] mot = RetValue.Split(new string[] {"^"}, StringSplitOptions.None);
									uidNoms.Add(mot[1] + "^" + mot[0]);
									}
								}
				 			}

						List<long> uids = imap.Search(Flag.All);                                                                         // SEARCH BY FLAG

  						if (Max < 1) Max = 1;
      					foreach (long uid in uids.Reverse<long>().Take(Max))
							{
      						string eml = imap.GetMessageByUID (uid);  
     					 	IMail mail = new MailBuilder().CreateFromEml (eml);

							foreach (string uidNom in uidNoms)
								{
								string[] mot = uidNom.Split(new string[] { "^" }, StringSplitOptions.None);

	  							if (mot[0] == uid.ToString())
	  								{
	         						if (!File.Exists(Cchemin + mot[1] + ".emlc"))
	         							{
         								string pieces = mail.Attachments.Count.ToString();
         								if (mail.Attachments.Count > 0)
           									{
           									foreach (MimeData piece in mail.Attachments)
             									{
              									pieces = pieces + "^" + piece.SafeFileName;
             									}
          									}
	  								else
          								{
          								pieces = "0^";
	      								}
							 
       							// Must run before RemoveAttachments, which changes mail.
       							File.WriteAllText(Cchemin +mot[1] +".emla",EncryptString(pieces),Encoding.GetEncoding(1252));


   								mail.RemoveAttachments();
           		 				string emlc = mail.RenderEml();

     							File.WriteAllText(Cchemin + mot[1] + ".eml",EncryptString(eml),Encoding.GetEncoding(1252));
     							File.WriteAllText(Cchemin + mot[1] + ".emlc",EncryptString(emlc),Encoding.GetEncoding(1252));
	 							}

      							}
	      						}
      						}
      					}

       				// Normal end: the connection is closed, and unlike the numbered slots there is
       				// no flag to free; the empty catch below also ends the run silently.
       				imap.Close ();
      				uidNoms.Clear();
		 			}
             	catch
		 			{
				 	}
			});

		// Starts at once without marking anything busy, so several overflow runs can download from
		// the same server at the same time.
		LoadDossierPl.Start();
		}
	#endregion

	#region		EncryptString
	/// <summary>
	/// Encrypts UTF-8 text with AES in CBC mode and returns it as Base64. On any exception it
	/// returns the literal "Error", which the download threads write to disk as is.
	/// </summary>
	private string EncryptString(string clearText)
		{
		try
			{
     		byte[] clearBytes = Encoding.UTF8.GetBytes(clearText);
     		// The two-argument Rfc2898DeriveBytes constructor uses PBKDF2 with HMAC-SHA1 and 1000
     		// iterations, and this derivation runs again on every call.
     		var pdb = new Rfc2898DeriveBytes(Mdp.CLEF, Encoding.UTF8.GetBytes(Mdp.VECTEUR));
     		// Key and IV are the first 16 and next 16 bytes of one derived stream, so
     		// DecryptString, repeating these steps, gets the same pair back. The 16-byte key
     		// selects AES-128.
     		byte[] key = pdb.GetBytes (16);
     		byte[] vi = pdb.GetBytes (16);
     		var ms = new System.IO.MemoryStream ();
     		// RijndaelManaged keeps its default 128-bit block and PKCS7 padding, so the output is
     		// the input length rounded up to the next multiple of 16: 5 bytes become 16, and 16
     		// bytes become 32.
     		var alg = new RijndaelManaged();
     		alg.Mode = CipherMode.CBC;
     		ICryptoTransform encrypt = alg.CreateEncryptor (key, vi);
     		CryptoStream cs = new CryptoStream (ms, encrypt, CryptoStreamMode.Write);
     		cs.Write (clearBytes, 0, clearBytes.Length);
     		// FlushFinalBlock writes the padded last block; reading ms before it would lose that
     		// block.
     		cs.FlushFinalBlock ();
     		byte[] encryptedData = ms.ToArray ();
     		ms.Close (); 
     		cs.Close ();
     		// Base64 turns every 3 bytes into 4 characters, so 32 encrypted bytes become 44
     		// characters.
     		return Convert.ToBase64String (encryptedData);
			}
		catch
			{
			// "Error" is not valid Base64, since its length is not a multiple of 4, so
			// DecryptString on it also fails.
			return "Error" ;	
			}
		}
	#endregion

	#region		DecryptString
	/// <summary>
	/// Reverses EncryptString: Base64 text in, UTF-8 text out. It returns "Error" on bad Base64,
	/// bad padding or any other exception.
	/// </summary>
	private string DecryptString(string cipherText)
		{
		try
			{
 			byte[] cipherBytes = Convert.FromBase64String (cipherText);
     		// The derivation must match EncryptString exactly, with the same password, salt and
     		// order of GetBytes calls, or the padding check fails.
     		var pdb = new Rfc2898DeriveBytes (Mdp.CLEF, Encoding.UTF8.GetBytes(Mdp.VECTEUR));
     		byte[] key = pdb.GetBytes (16);
     		byte[] vi = pdb.GetBytes (16);
     		var ms = new System.IO.MemoryStream (cipherBytes);
     		var alg = new RijndaelManaged ();
     		alg.Mode = CipherMode.CBC;
     		ICryptoTransform decrypt = alg.CreateDecryptor (key, vi);
     		CryptoStream cs = new CryptoStream (ms, decrypt, CryptoStreamMode.Read);
     		// With padding, the plaintext is always shorter than the ciphertext, so a buffer of
     		// ciphertext length has room, and decryptedCount gives the real length.
     		byte[] decryptedData = new byte[cipherBytes.Length];
     		int decryptedCount = cs.Read (decryptedData, 0, decryptedData.Length);
     		ms.Close (); 
     		cs.Close ();
     		return  Encoding.UTF8.GetString(decryptedData , 0 , decryptedCount);
			}
 		catch
 			{
 			// Split on "^", this marker gives a single field, which is why a failed M4.dat line
 			// makes mot[1] throw in the download threads.
 			return "Error";
 			}
		}
	#endregion
	/// <summary>
	/// Called by the Imap client during TLS setup for ConnectSSL and StartTLS; setting e.IsValid
	/// decides whether the certificate is accepted.
	/// </summary>
	private void imap_ServerCertificateValidate (object sender, ServerCertificateValidateEventArgs e)
		{
     	// Any policy error, whether a name mismatch, an untrusted chain or a missing certificate,
     	// marks the certificate invalid. The failed connection then ends in the outer catch of the
     	// running slot.
     	if (e.SslPolicyErrors != SslPolicyErrors.None)
     		{
			e.IsValid = false;
			}
     	else e.IsValid = true;
		}


	}
}
