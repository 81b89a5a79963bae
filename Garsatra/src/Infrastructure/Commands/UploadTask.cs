/*
 * Holds one dropped upload: the source paths, an output path for each, and the cancellation and
 * ready signal shared by the zipping and the waiting upload. The constructor decides which outputs
 * are new zip paths from file attributes and the zip choice.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Garsatra.Infrastructure.Helpers;

namespace Garsatra.Infrastructure.Commands;

internal class UploadTask
{
	public readonly CancellationTokenSource Cts = new CancellationTokenSource();

	public readonly ManualResetEventSlim FileReadySignal = new ManualResetEventSlim();

	public List<string> Paths { get; }

	public List<string> OutputFilePaths { get; }

	public bool IsTemporary { get; }

	public bool ZipFiles { get; }

	public Guid ProgressKey { get; } = System.Guid.NewGuid();

	public CancellationToken Token => Cts.Token;

	public UploadTask(List<string> paths, bool zipFiles = true)
	{
		Paths = paths;
		// Starts as a list of nulls, one per path; entries not set stay null.
		OutputFilePaths = new string[Paths.Count].ToList();
		ZipFiles = zipFiles;
		// A single folder gets a zip path, and a single plain file maps to itself, which is the
		// only case that is not temporary.
		if (paths.Count == 1)
		{
			string file = paths[0];
			if (File.GetAttributes(file).HasFlag(FileAttributes.Directory))
			{
				OutputFilePaths[0] = ZipFileHelper.GetZipPath();
				IsTemporary = true;
			}
			else
			{
				OutputFilePaths[0] = file;
			}
		}
		else if (zipFiles)
		{
			// For several zipped paths only index 0 is set, e.g. three files give [zip, null,
			// null].
			OutputFilePaths[0] = ZipFileHelper.GetZipPath();
			IsTemporary = true;
		}
		else
		{
			for (int i = 0; i < paths.Count; i++)
			{
				// Without zipping, each folder gets its own zip path and plain files keep their
				// own.
				if (File.GetAttributes(paths[i]).HasFlag(FileAttributes.Directory))
				{
					OutputFilePaths[i] = ZipFileHelper.GetZipPath();
				}
				else
				{
					OutputFilePaths[i] = paths[i];
				}
			}
			IsTemporary = true;
		}
	}
}
