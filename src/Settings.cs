/*
 * Keeps the scanner's configuration as one small text file per setting key in a folder on flash
 * storage. The constructor reads every file into a private field, substituting a default when the
 * file is missing or empty. Each setter updates its field and rewrites that file at once. The
 * getters return only the cached fields, while IsEmpty reads the files directly. DeleteAll removes
 * the files but leaves the fields untouched, so defaults only reappear in a Settings built
 * afterwards.
 */
using System;
using System.IO;

namespace DTicketScannerCE
{
	public class Settings
	{
		bool Locking_;
		string DeadLine_;
		string ListedHostName_;
		string CustomHostName_;
		bool UsesCustomHostName_;
		string LoginName_;
		bool Fiscal_;
		CheckType CheckType_;
		string GateCode_;
		string GateCodes_;
		string StorePath_;
		/// <summary>
		/// The folder has to exist before any setter writes, because StreamWriter does not create
		/// missing directories.
		/// </summary>
		public Settings()
		{
			// Crea il percorso di memorizzazione delle impostazioni su memoria flash.
			StorePath_ = string.Format(@"{0}\Gostec\DTSCE\Settings", Platform.SAFE_DIRECTORY);
			if (Directory.Exists(StorePath_) == false)
				Directory.CreateDirectory(StorePath_);
			// Carica tutte le impostazioni.
			DeadLine_ = LoadSetting("deadline"); if (DeadLine_ == "") DeadLine_ = "31122050";
			// Only the exact text "1" gives true, so a missing file means locking is off.
			Locking_ = LoadSetting("locking") == "1";
			UsesCustomHostName_ = LoadSetting("manualhost") == "1";
			CustomHostName_ = LoadSetting("hostname"); if (CustomHostName_ == "") CustomHostName_ = "tickets.example";
			ListedHostName_ = LoadSetting("hostnamelist"); if (ListedHostName_ == "") ListedHostName_ = "tickets.example";
			LoginName_ = LoadSetting("loginname"); if (LoginName_ == "") LoginName_ = "manager";
			// This is the reverse of the other flags: anything other than "0", including a missing
			// file, turns fiscal mode on.
			Fiscal_ = LoadSetting("fiscal") != "0";
			string StoredCheckType = LoadSetting("checktype");
			// Convert.ToInt32 throws on non-numeric file content. Any integer is cast to
			// CheckType, even one that is not a defined member.
			if (StoredCheckType.Length > 0)
				CheckType_ = (CheckType)Convert.ToInt32(StoredCheckType);
			else
				CheckType_ = CheckType.Validation;
			GateCode_ = LoadSetting("gatecode");
			GateCodes_ = LoadSetting("gatecodes");
			// Falls back to the single gate code. For example, gatecode "A1" with no gatecodes
			// file gives GateCodes "A1". This fallback is not persisted.
			if (GateCodes_ == "") GateCodes_ = GateCode_;
		}
		/// <summary>
		/// All setters follow the same pattern: they assign the cached field first, then overwrite
		/// that key's file with the new text.
		/// </summary>
		public void SetLocking(bool value)
		{
			Locking_ = value;
			StoreSetting("locking", Locking_ ? "1" : "0");
		}
		public void SetDeadLine(string value)
		{
			DeadLine_ = value;
			StoreSetting("deadline", DeadLine_);
		}
		public void SetListedHostName(string value)
		{
			ListedHostName_ = value;
			StoreSetting("hostnamelist", ListedHostName_);
		}
		public void SetUsesCustomHostName(bool value)
		{
			UsesCustomHostName_ = value;
			StoreSetting("manualhost", UsesCustomHostName_ ? "1" : "0");
		}
		public void SetCustomHostName(string value)
		{
			CustomHostName_ = value;
			StoreSetting("hostname", CustomHostName_);
		}
		public void SetLoginName(string value)
		{
			LoginName_ = value;
			StoreSetting("loginname", LoginName_);
		}
		public void SetFiscal(bool value)
		{
			Fiscal_ = value;
			StoreSetting("fiscal", Fiscal_ ? "1" : "0");
		}
		public void SetGateCode(string value)
		{
			GateCode_ = value;
			StoreSetting("gatecode", GateCode_);
		}
		public void SetGateCodes(string value)
		{
			GateCodes_ = value;
			StoreSetting("gatecodes", GateCodes_);
		}
		public void SetCheckType(CheckType value)
		{
			CheckType_ = value;
			StoreSetting("checktype", ((int)CheckType_).ToString());
		}
		public bool GetLocking()
		{
			return Locking_;
		}
		public string GetDeadLine()
		{
			return DeadLine_;
		}
		public string GetListedHostName()
		{
			return ListedHostName_;
		}
		public string GetCustomHostName()
		{
			return CustomHostName_;
		}
		public bool GetUsesCustomHostName()
		{
			return UsesCustomHostName_;
		}
		/// <summary>
		/// The custom host wins only when the flag is set and the name is non-empty. For example,
		/// manualhost "1" with hostname set to "" returns the listed host.
		/// </summary>
		public string GetHostName()
		{
			return UsesCustomHostName_ && CustomHostName_.Length > 0 ? CustomHostName_ : ListedHostName_;
		}
		public string GetLoginName()
		{
			return LoginName_;
		}
		public bool GetFiscal()
		{
			return Fiscal_;
		}
		public string GetGateCode()
		{
			return GateCode_;
		}
		public string GetGateCodes()
		{
			return GateCodes_;
		}
		public CheckType GetCheckType()
		{
			return CheckType_;
		}
		/// <summary>
		/// Only the files are removed. The getters keep returning the current values until a new
		/// instance reloads the defaults.
		/// </summary>
		public void DeleteAll()
		{
			DeleteSetting("locking");
			DeleteSetting("deadline");
			DeleteSetting("hostnamelist");
			DeleteSetting("manualhost");
			DeleteSetting("hostname");
			DeleteSetting("loginname");
			DeleteSetting("fiscal");
			DeleteSetting("checktype");
			DeleteSetting("gatecode");
			DeleteSetting("gatecodes");
		}
		/// <summary>
		/// Checks the files on disk, not the fields. It returns true after DeleteAll, and also when
		/// every file exists but is blank.
		/// </summary>
		public bool IsEmpty()
		{
			return LoadSetting("locking") == "" && LoadSetting("deadline") == "" && LoadSetting("hostnamelist") == "" && LoadSetting("manualhost") == "" && LoadSetting("hostname") == "" && LoadSetting("loginname") == "" && LoadSetting("fiscal") == "" && LoadSetting("checktype") == "" && LoadSetting("gatecode") == "" && LoadSetting("gatecodes") == "";
		}
		void StoreSetting(string key, string value)
		{
			WriteTextFile(MakeSettingPath(key), value);
		}
		/// <summary>
		/// A missing file yields an empty string, which the constructor treats as the signal to use
		/// a default.
		/// </summary>
		string LoadSetting(string key)
		{
			return ReadTextFile(MakeSettingPath(key));
		}
		void DeleteSetting(string key)
		{
			DeleteTextFile(MakeSettingPath(key));
		}
		/// <summary>
		/// StreamWriter truncates an existing file, so the stored text is always exactly the last
		/// value written.
		/// </summary>
		void WriteTextFile(string path, string content)
		{
			using (StreamWriter SettingFile = new StreamWriter(path))
				SettingFile.Write(content);
		}
		string ReadTextFile(string path)
		{
			if (File.Exists(path) == false)
				return string.Empty;
			using (StreamReader SettingFile = new StreamReader(path))
				return SettingFile.ReadToEnd();
		}
		void DeleteTextFile(string path)
		{
			if (File.Exists(path) == true)
				File.Delete(path);
		}
		/// <summary>
		/// The key itself becomes the file name, with no extension.
		/// </summary>
		string MakeSettingPath(string key)
		{
			return StorePath_ + @"\" + key;
		}
	}
}
