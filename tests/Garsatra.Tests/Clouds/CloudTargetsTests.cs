using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Google.Apis.Auth.OAuth2.Responses;
using Garsatra.Infrastructure.Entities;
using Garsatra.Infrastructure.Storages;
using Garsatra.Services.Storages.DropBox;
using Garsatra.Services.Storages.Google_Cloud;
using Garsatra.Services.Storages.Google_Drive;
using Garsatra.Services.Storages.OneDrive;
using Garsatra.Services.Storages.YouTube;
using Xunit;

namespace Garsatra.Tests.Clouds
{
	/// <summary>
	/// The parts of the cloud uploaders that need no service: links, folders, tokens, and the
	/// accounts' way into the settings XML.
	/// </summary>
	public class CloudTargetsTests
	{
		[Fact]
		public void DropboxLinksAPrivateFileToItsPageInTheOwnersDropbox()
		{
			Assert.Equal("https://www.dropbox.com/home/Shots/2024?preview=my%20shot.png", DropBoxUploader.GetPreviewLink("/Shots/2024/my shot.png"));
			Assert.Equal("https://www.dropbox.com/home?preview=a.png", DropBoxUploader.GetPreviewLink("/a.png"));
		}

		[Fact]
		public void BoxUploadsToTheRootUntilAFolderIsChosen()
		{
			var box = new BoxStorage();
			Assert.Equal("0", box.SelectedFolderId);
			Assert.False(box.IsBackButtonEnabled);

			box.SelectedFolderId = "12";
			Assert.True(box.IsBackButtonEnabled);

			box.SelectedFolderId = " ";
			Assert.Equal("0", box.SelectedFolderId);
		}

		[Fact]
		public void YouTubeTitlesTheVideoWithTheFileAndDescribesItWithTheAccountsSettings()
		{
			var youTube = new YouTubeStorage { Description = "From Garsatra", Tags = "shot, demo;screen  cast", Privacy = 1 };

			var video = YouTubeUploader.CreateVideo(youTube, "shot 1");

			Assert.Equal("shot 1", video.Snippet.Title);
			Assert.Equal("From Garsatra", video.Snippet.Description);
			Assert.Equal(new[] { "shot", "demo", "screen", "cast" }, video.Snippet.Tags);
			Assert.Equal("unlisted", video.Status.PrivacyStatus);
			Assert.Equal("private", YouTubeUploader.CreateVideo(new YouTubeStorage { Privacy = 2 }, "x").Status.PrivacyStatus);
			Assert.Equal("https://www.youtube.com/watch?v=abc123", YouTubeUploader.GetVideoLink("abc123"));
		}

		[Fact]
		public void GoogleDriveAsksForTheWholeDriveOnlyWithFullAccess()
		{
			Assert.Equal("https://www.googleapis.com/auth/drive", GoogleDriveUploader.GetScope(GoogleDriveAccess.Full));
			Assert.Equal("https://www.googleapis.com/auth/drive.file", GoogleDriveUploader.GetScope(GoogleDriveAccess.SingleFolder));
		}

		[Fact]
		public void GoogleCloudNamesTheObjectByTheFolderWithoutOuterSlashes()
		{
			Assert.Equal("shots/2/a.png", GoogleCloudUploader.PrepareCloudFolder("//shots/2/", "a.png"));
			Assert.Equal("a.png", GoogleCloudUploader.PrepareCloudFolder(null, "a.png"));
			Assert.Equal("a.png", GoogleCloudUploader.PrepareCloudFolder("/", "a.png"));
		}

		[Fact]
		public async Task OneDriveRequestsCarryTheSignedInUsersToken()
		{
			var provider = new TokenProvider("graph-token", null);

			Assert.Equal("graph-token", await provider.GetAuthorizationTokenAsync(new Uri("https://graph.microsoft.com/v1.0/me/drive")));
		}

		[Fact]
		public void TheCloudAccountsComeBackFromTheSettingsXmlAsTheyWere()
		{
			var accounts = new ObservableCollection<ServiceStorage>
			{
				new DropBoxStorage { Token = "t", RefreshToken = "r", IsPublicLinks = true },
				new BoxStorage { Token = new BoxToken { AccessToken = "a", RefreshToken = "r", ExpiresIn = 3600 }, SelectedFolderId = "12" },
				new YouTubeStorage { Token = new TokenResponse { AccessToken = "y" }, Tags = "a b", Privacy = 2 },
				new GoogleDriveStorage { AccessLevel = GoogleDriveAccess.SingleFolder, LinkShareType = ShareType.Private, SelectedFolderId = "f1" },
				new GoogleCloudStorage { Projects = new ObservableCollection<GoogleStorageProject> { new GoogleStorageProject("p1", "Shots") }, SelectedBucket = "b1" },
				new OneDriveStorage { UserId = "u1", SelectedFolderId = "d1", BurgerShareType = ShareType.Public },
				new pCloudStorage { Token = "t", Host = "eapi.pcloud.com", SelectedFolderId = 5 }
			};
			var serializer = new XmlSerializer(accounts.GetType());
			var xml = new StringWriter();
			serializer.Serialize(xml, accounts);

			var read = (ObservableCollection<ServiceStorage>)serializer.Deserialize(new StringReader(xml.ToString()));

			Assert.Equal(accounts.Select(account => account.GetType()), read.Select(account => account.GetType()));
			Assert.Equal(accounts.Select(account => account.Id), read.Select(account => account.Id));
			Assert.Equal(new[] { ServicesMenu.DropBox, ServicesMenu.Box, ServicesMenu.Youtube, ServicesMenu.GoogleDrive, ServicesMenu.GoogleCloud, ServicesMenu.OneDrive, ServicesMenu.pCloud },
				read.Select(account => account.Service));
			Assert.Equal("r", ((DropBoxStorage)read[0]).RefreshToken);
			Assert.Equal("12", ((BoxStorage)read[1]).SelectedFolderId);
			Assert.Equal("y", ((YouTubeStorage)read[2]).Token.AccessToken);
			Assert.Equal(GoogleDriveAccess.SingleFolder, ((GoogleDriveStorage)read[3]).AccessLevel);
			Assert.Equal("Shots", ((GoogleCloudStorage)read[4]).Projects.Single().Name);
			Assert.Equal("u1", ((OneDriveStorage)read[5]).UserId);
			Assert.Equal(5, ((pCloudStorage)read[6]).SelectedFolderId);
			Assert.Equal("eapi.pcloud.com", read[6].Host);
		}
	}
}
