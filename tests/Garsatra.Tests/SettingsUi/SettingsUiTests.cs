using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Garsatra.Infrastructure.Entities;
using Garsatra.Infrastructure.Stores.Settings;
using Garsatra.Services.AI;
using Garsatra.ViewModels.UserControls.Settings;
using Xunit;

namespace Garsatra.Tests.SettingsUi
{
	// One class, so the tests that read the process-wide SettingsWindowStore do not run side by side.
	public class SettingsUiTests
	{
		/// <summary>
		/// These view models' constructors reach Settings.Default or CollectionViewSource, whose WPF
		/// types the test host cannot load; the commands tested here reach neither.
		/// </summary>
		private static T WithoutConstructor<T>() => (T)RuntimeHelpers.GetUninitializedObject(typeof(T));

		[Fact]
		public void FeedbackTakesAnEmptyOrWellFormedEmailOnly()
		{
			var viewModel = new FeedbackControlViewModel();

			viewModel.FeedbackEmail = string.Empty;
			Assert.True(viewModel.IsValidEmail);
			viewModel.FeedbackEmail = "user@example.com";
			Assert.True(viewModel.IsValidEmail);
			viewModel.FeedbackEmail = "user@example.com.";
			Assert.False(viewModel.IsValidEmail);
			viewModel.FeedbackEmail = "User <user@example.com>";
			Assert.False(viewModel.IsValidEmail);
			viewModel.FeedbackEmail = "not an address";
			Assert.False(viewModel.IsValidEmail);
		}

		[Fact]
		public async Task ABlankAiKeyFailsTheCheckWithoutAskingTheServer()
		{
			Assert.False(await ContentSafetyChecker.IsApiKeyValid("  "));
		}

		[Fact]
		public void TheExternalEditorListOpensFromTheEditorPageAndOnlyAnEditorIdClosesIt()
		{
			SettingsWindowStore.IsPopUpOpened = false;

			WithoutConstructor<EditorControlViewModel>().ShowExternalEditorsWindow.Execute(null);
			Assert.Equal(PopUp.ExternalEditor, SettingsWindowStore.SelectedPopUp);
			Assert.True(SettingsWindowStore.IsPopUpOpened);

			var list = WithoutConstructor<ExternalEditorControlViewModel>();
			list.SelectClickCommand.Execute("not an id");
			Assert.True(SettingsWindowStore.IsPopUpOpened);

			list.ClosePopUpCommand.Execute(null);
			Assert.False(SettingsWindowStore.IsPopUpOpened);
		}

		[Fact]
		public void AddingAnAccountOpensTheServiceListAndItsCloseButtonClosesIt()
		{
			SettingsWindowStore.IsPopUpOpened = false;

			WithoutConstructor<AccountsControlViewModel>().ShowSelectServiceWindow.Execute(null);
			Assert.Equal(PopUp.SelectService, SettingsWindowStore.SelectedPopUp);
			Assert.True(SettingsWindowStore.IsPopUpOpened);

			WithoutConstructor<SelectServiceControlViewModel>().ClosePopUpCommand.Execute(null);
			Assert.False(SettingsWindowStore.IsPopUpOpened);
		}
	}
}
