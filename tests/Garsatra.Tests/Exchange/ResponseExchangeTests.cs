using System;
using Garsatra.Services.AppDataExchange;
using Xunit;

namespace Garsatra.Tests.Exchange
{
	public class ResponseExchangeTests
	{
		public static TheoryData<string, Func<string, int>, Func<int, string>> Kinds => new TheoryData<string, Func<string, int>, Func<int, string>>
		{
			{ "garsatra://https://garsatra.com/image/abc123", ResnapResponseManager.SaveResponse, ResnapResponseManager.ReadResponse },
			{ "/tmp/shots/a b.png", OpenWithResponseManager.SaveResponse, OpenWithResponseManager.ReadResponse },
			{ "abc123", CopyToClipboardResponseManager.SaveResponse, CopyToClipboardResponseManager.ReadResponse },
			{ "abc123", OpenInExternalEditorResponseManager.SaveResponse, OpenInExternalEditorResponseManager.ReadResponse },
			{ "/tmp/shots/a b.png", UploadFileResponseManager.SaveResponse, UploadFileResponseManager.ReadResponse },
			{ "/tmp/shots/folder", UploadFolderResponseManager.SaveResponse, UploadFolderResponseManager.ReadResponse },
			{ "privitix://okta/?code=1&state=2", PrivitixResponseManager.SaveResponse, PrivitixResponseManager.ReadResponse },
		};

		[Theory]
		[MemberData(nameof(Kinds))]
		public void ASavedResponseIsReadBackOnceByTheReceivingSide(string line, Func<string, int> save, Func<int, string> read)
		{
			var fileNumber = save(line);

			Assert.Equal(line, read(fileNumber));
			Assert.Equal("", read(fileNumber));
		}
	}
}
