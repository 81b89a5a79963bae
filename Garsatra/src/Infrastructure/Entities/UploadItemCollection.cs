/*
 * Serves as a named list of upload items for JSON round-trips.
 */
using System.Collections.Generic;
namespace Garsatra.Infrastructure.Entities
{
	public class UploadItemCollection : List<UploadItem> { }
}
