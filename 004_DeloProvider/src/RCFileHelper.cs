/*
 * Unloads every attachment of the item whose Rc.ISN equals the given number into a new temp
 * folder, one subfolder per file Isn, with each file's EDS entries saved beside it as .sig files.
 * UnloadFromRC returns view models pointing at the unloaded paths and keeps the file objects, so
 * Dispose can UnPrepare them and then delete the whole folder.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace DeloProvider
{
	public sealed class RcFileHelper : IDisposable
	{
		private readonly int _rcIsn;
		private EApi.Files[] _files;

		private readonly string _rootFolder;
		public string UnloadFolder => _rootFolder;

		public RcFileHelper(int rcIsn)
		{
			_rcIsn = rcIsn;

			// The Guid suffix gives each instance its own folder, so Dispose deletes only this
			// helper's output.
			_rootFolder = Path.Combine(Path.GetTempPath(), $"Unload_{Guid.NewGuid()}");
			Directory.CreateDirectory(_rootFolder);
		}

		public FileViewModel[] UnloadFromRC()
		{
			var RC = ApiQueries.GetFirstItem(new Dictionary<string, string> { { "Rc.ISN", _rcIsn.ToString() } });

			// Allocated before the loop so Dispose still sees the array if unloading stops
			// partway; slots not yet reached stay null.
			_files = new EApi.Files[RC.FilesCnt];
			FileViewModel[] result = new FileViewModel[RC.FilesCnt];
			for (int i = 0; i < RC.FilesCnt; i++)
			{
				EApi.Files file = RC.Files[i];
				_files[i] = file;
				
				string path = Path.Combine(_rootFolder, Convert.ToString(file.Isn));
				Directory.CreateDirectory(path);

				// Thrown outside the try, so this message is not wrapped with the 698 prefix.
				if (file.Contents == null)
					throw new Exception($"Нет прав для доступа к файлу '{file.Descript}'");
				try
				{
					file.Contents.Prepare(path);

					if (file.Contents.ErrCode != 0)
						throw new Exception($"Ошибка 148 при выгрузке файла '{file.Descript}' - {Convert.ToString(file.Contents.ErrText)}");

					if (Directory.GetFiles(path).Length == 0)
						throw new Exception($"Не удалось выгрузить файл '{file.Descript}'");

					result[i] = new FileViewModel(file.Descript, file.Ext, Path.Combine(path, file.Name));

					if (file.EDScnt > 0)
					{
						for (int eds = 0; eds < file.EDScnt; eds++)
						{
							EApi.FileEDS fileEDS = file.EDS[eds];
							// For Name "a.pdf" with two signatures this writes a.pdf.0.sig and
							// a.pdf.1.sig.
							string fileEDSPath = Path.Combine(path, $"{file.Name}.{eds}.sig");
							fileEDS.SaveToFile(fileEDSPath);
							if (!File.Exists(fileEDSPath))
								throw new Exception($@"Не удалось выгрузить ЭЦП '{fileEDS.Certificate_Owner}' для файла '{file.Descript}'");
						}
					}
				}
				catch (Exception ex)
				{
					// The 148 and empty-folder errors raised above are also caught here, giving
					// messages like "Ошибка 698 ... - Ошибка 148 ...".
					throw new Exception($"Ошибка 698 при выгрузке файла '{file.Descript}' - {ex.Message}");
				}
			}
			return result;
		}

		public void Dispose()
		{
			for (int i = 0; _files != null && i < _files.Length; i++)
			{
				try
				{
					// UnPrepare runs for every slot even if UnloadFromRC failed partway; a slot
					// still null throws and is swallowed, so later files are still released before
					// the folder is deleted.
					_files[i].Contents.UnPrepare();
				}
				catch { }
			}
			try
			{
				Directory.Delete(_rootFolder,true);
			}
			catch { }
		}
	}
}
