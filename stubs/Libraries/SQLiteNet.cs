// Stand-in for SQLite.Net-PCL (SQLite.Net, SQLite.Net.Attributes, SQLite.Net.Interop):
// the connection is handed on to sqlite-net-pcl; the attributes are aliases (SQLiteNetAliases.cs).
namespace SQLite.Net.Attributes
{
    internal static class NamespaceAnchor
    {
    }
}

namespace SQLite.Net.Interop
{
    /// <summary>Marker for the platform that SQLite.Net-PCL took; sqlite-net-pcl needs none.</summary>
    public interface ISQLitePlatform
    {
    }
}

namespace SQLite.Net
{
    using SQLite.Net.Interop;

    public class SQLiteConnection : SQLite.SQLiteConnection
    {
        public SQLiteConnection(string databasePath, bool storeDateTimeAsTicks = true)
            : base(databasePath, storeDateTimeAsTicks)
        {
        }

        public SQLiteConnection(ISQLitePlatform platform, string databasePath, bool storeDateTimeAsTicks = true)
            : base(databasePath, storeDateTimeAsTicks)
        {
        }

        public new int CreateTable<T>(CreateFlags createFlags = CreateFlags.None)
        {
            return base.CreateTable<T>(createFlags) == CreateTableResult.Created ? 1 : 0;
        }
    }
}
