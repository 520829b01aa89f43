/*
 * Builds the chat list from the service's known Drive users, leaving out any user whose email
 * matches a signed-in profile. It orders the chats by Time, newest first, and binds them straight
 * to the ListView it was given.
 */
using System.Collections.ObjectModel;
using System.Linq;
using GooDocsOrganizer.Model;
using GooDocsOrganizer.Repositories;
using Xamarin.Forms;

namespace GooDocsOrganizer.ViewModel
{
	public class MessagesListViewModel : BaseViewModel
	{
		public ObservableCollection<ChatViewModel> chats = new ObservableCollection<ChatViewModel>();
		ListView listView;

		public MessagesListViewModel(ListView listView)
		{
			this.listView = listView;
			Update();
		}

		public void Update()
		{
			// Each call starts from a new collection; with no users it returns early and leaves
			// the ListView's previous ItemsSource in place.
			chats = null;
			chats = new ObservableCollection<ChatViewModel>();

			if (App.pelnozaService.goDocsUsers == null)
				return;
			if (App.pelnozaService.goDocsUsers.Count == 0)
				return;

			// add users except myself accounts
			foreach (DriveUser user in App.pelnozaService.goDocsUsers)
			{
				bool shouldAdd = true;
				// Each user is compared by email against every signed-in profile, so the cost
				// grows with users times profiles.
				foreach(UserProfile profile in ProfilesRepository.profiles)
				{
					if(profile.Email == user.Email)
					{
						shouldAdd = false;
						break;
					}
				}
				
				if (shouldAdd)
					chats.Add(new ChatViewModel(user));
			}

			// OrderByDescending builds a new collection, so the handler attached below watches
			// only this final instance.
			chats = new ObservableCollection<ChatViewModel>(chats.OrderByDescending(x => x.Time));

			// Clearing ItemsSource first makes the ListView rebind even when it gets a collection
			// of the same shape.
			listView.ItemsSource = null;
			listView.ItemsSource = chats;

			chats.CollectionChanged += Chats_CollectionChanged;
		}

		void Chats_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			OnPropertyChanged("chats");
		}
	}
}
