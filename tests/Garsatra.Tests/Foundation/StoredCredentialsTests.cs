using Garsatra.Infrastructure.Helpers;
using Xunit;

namespace Garsatra.Tests.Foundation
{
	[Collection(Managers.GarsatraApiCollection.Name)]
	public class StoredCredentialsTests
	{
		[Fact]
		public void TheAccountTokenIsSavedEncryptedAndReadBackAfterAReload()
		{
			var account = Properties.Garsatra.Default;
			try
			{
				account.Email = "ann@example.com";
				account.Token = CryptoHelper.Encrypt("token-42");
				account.Save();

				account.Email = "changed";
				account.Token = "";
				account.Reload();

				Assert.Equal("ann@example.com", account.Email);
				Assert.NotEqual("token-42", account.Token);
				Assert.Equal("token-42", CryptoHelper.Decrypt(account.Token));
			}
			finally
			{
				account.Reset();
			}
		}

		[Fact]
		public void AnEmptySecretStaysEmptyAndAForeignOneDecryptsToNothing()
		{
			Assert.Equal(string.Empty, CryptoHelper.Decrypt(CryptoHelper.Encrypt(string.Empty)));
			Assert.Equal(string.Empty, CryptoHelper.Decrypt("not-a-stored-secret"));
		}
	}
}
