using System;
using Garsatra.Infrastructure.Entities;
using Newtonsoft.Json;
using Xunit;

namespace Garsatra.Tests.UploadCore
{
	/// <summary>
	/// The recent uploads are kept as the JSON of an UploadItemCollection in the settings.
	/// </summary>
	public class RecentUploadsTests
	{
		[Fact]
		public void AnUploadKeepsItsLinkAndTheAiExplanation()
		{
			var items = new UploadItemCollection { new UploadItem("a.png", DateTime.Now, "https://host/a.png", null, "FTP", "No sensitive text.") };

			var item = JsonConvert.DeserializeObject<UploadItemCollection>(JsonConvert.SerializeObject(items))[0];

			Assert.Equal("https://host/a.png", item.UrlStorage);
			Assert.Equal("FTP", item.ServiceName);
			Assert.Equal("No sensitive text.", item.AiExplanation);
		}

		[Fact]
		public void HistoryWrittenBeforeTheAiCheckStillLoads()
		{
			var json = "[{\"Name\":\"a.png\",\"Date\":\"2024-01-02T03:04:05\",\"UrlStorage\":\"https://host/a.png\",\"ImagePath\":null,\"ServiceName\":\"FTP\"}]";

			var item = JsonConvert.DeserializeObject<UploadItemCollection>(json)[0];

			Assert.Equal("https://host/a.png", item.UrlStorage);
			Assert.Null(item.AiExplanation);
		}
	}
}
