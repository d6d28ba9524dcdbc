// Stand-in for SQLite.Net-PCL's attribute and command names, compiled into the core:
// the names bind to the very types of sqlite-net-pcl, which only recognises its own
// PrimaryKey, AutoIncrement and Column attributes, never subclasses of them.
global using SQLiteCommand = SQLite.SQLiteCommand;
global using SQLiteException = SQLite.SQLiteException;
global using PrimaryKeyAttribute = SQLite.PrimaryKeyAttribute;
global using AutoIncrementAttribute = SQLite.AutoIncrementAttribute;
global using ColumnAttribute = SQLite.ColumnAttribute;
global using TableAttribute = SQLite.TableAttribute;
global using IgnoreAttribute = SQLite.IgnoreAttribute;
