/*
 * Gives one model type T create, read, update and delete access over the shared async connection.
 * InitTable creates T's table only when no mapping exists for a type with the same name. The other
 * methods read and write rows through that mapping, and SaveAsync picks insert or update from the
 * record's ID.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LocalDatabase.Model;
using SQLite;

namespace LocalDatabase.Controllers.TableControllers
{
	public class DatabaseTableController<T> where T : DatabaseTable, new()
    {
        protected SQLiteAsyncConnection Database;

        public DatabaseTableController(SQLiteAsyncConnection Database)
        {
            this.Database = Database;
        }

		public async Task InitTable()
		{
			// Matches on the simple type name, so two types with the same name in different
			// namespaces count as one mapping.
			if (!Database.TableMappings.Any(m => m.MappedType.Name == typeof(T).Name))
			{
				await Database.CreateTablesAsync(CreateFlags.None, typeof(T)).ConfigureAwait(false);
			}
		}

        public Task<List<T>> GetAsync()
        {
            return Database.Table<T>().ToListAsync();
        }

        public Task<T> GetAsync(int id)
        {
            return Database.Table<T>()
                .Where(i => i.ID == id)
                .FirstOrDefaultAsync();
        }

        /// <summary>
        /// An ID of 0 means the record is not stored yet. A new DriveFile with ID 0 is inserted and
        /// gets its auto-incremented ID, while ID 5 updates row 5. Returns the number of rows
        /// affected.
        /// </summary>
        public Task<int> SaveAsync(DatabaseTable record)
        {
            if (record.ID > 0)
            {
                return Database.UpdateAsync(record);
            }
            return Database.InsertAsync(record);
        }

        public Task<int> DeleteAsync(DatabaseTable record)
        {
            return Database.DeleteAsync(record);
        }

        /// <summary>
        /// Replaces the whole table: all rows of T are deleted first, then the records are
        /// inserted, and the inserted count is returned.
        /// </summary>
        public async Task<int> SaveAllAsync(List<DatabaseTable> records)
        {
            await ClearTable();
            return await Database.InsertAllAsync(records);
        }

        public Task<int> ClearTable()
        {
            return Database.DeleteAllAsync<T>();
        }

        /// <summary>
        /// The table name comes from T's type name, and FileId is bound as a parameter. Only types
        /// with a FileId column (DriveFile, Permission, User) fit this query.
        /// </summary>
        public Task<List<T>> Select(string FileId)
        {
            var query = "SELECT * FROM [" + typeof(T).Name + "] WHERE [FileId] = ?";
            return Database.QueryAsync<T>(query, FileId);
        }

        public Task<List<T>> RunQueryAsync(string query)
        {

            return Database.QueryAsync<T>(query);

        }

    }
}
