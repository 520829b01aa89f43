/*
 * Supplies the menu's display strings for cache size and trash count, recomputed on each read.
 */
using GooDocsOrganizer.Repositories;

namespace GooDocsOrganizer.ViewModel
{
	public class MenuViewModel : BaseViewModel
	{
		public string CasheSize
		{
			get
			{
				// Sizes use steps of 1000: 2,500,000 gives 2500, shown as "2.5 Mb", and 999,000
				// gives "999 Kb"; number formatting follows the current culture.
				float val = App.Database.GetCasheSize() / 1000.0f;
				if (val >= 1000.0f)
				{
					return (val / 1000.0f).ToString() + " Mb";
				}
				else
				{
					return val.ToString() + " Kb";
				}
			}
		}

		public string ItemsInTrash
		{
			get
			{
				int count = DriveFilesRepository.GetTrashedFiles().Count;
				if (count == 1)
					return count.ToString() + " item";
				return count.ToString() + " items";
			}
		}

		public void Update()
		{
			OnPropertyChanged("Update");
			OnPropertyChanged("CasheSize");
		}
	}
}
