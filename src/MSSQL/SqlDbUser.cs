using System;

namespace myOleDbExpress.MSSQL
{
	/// <summary>
	/// A database user as sysusers lists it: name, Windows user or group flags and its SID.
	/// </summary>
	public class SqlDbUser
	{
		private readonly byte[] sid;

		public SqlDbUser(string name, bool isNtUser, bool isNtGroup, byte[] sid)
		{
			SqlUserName = name;
			IsNtUser = isNtUser;
			IsNtGroup = isNtGroup;
			this.sid = sid;
		}

		public string SqlUserName { get; private set; }
		public bool IsNtUser { get; private set; }
		public bool IsNtGroup { get; private set; }

		/// <summary>
		/// True when the SID is a login's: a Windows SID (revision 1, 8 bytes and 4 a sub-authority)
		/// for Windows users and groups, 16 bytes for SQL Server users. The one-byte SIDs of dbo and
		/// guest are not.
		/// </summary>
		public bool IsValid
		{
			get
			{
				if (sid == null) return false;
				if (IsNtUser || IsNtGroup)
					return sid.Length >= 8 && sid[0] == 1 && sid.Length == 8 + 4 * sid[1];
				return sid.Length == 16;
			}
		}

		public override string ToString()
		{
			return SqlUserName;
		}
	}
}
