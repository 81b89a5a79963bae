/*
 * Carries a flag telling CommandFinished listeners whether an external run succeeded.
 */
using Garsatra.Infrastructure.Commands.Base;

namespace Garsatra.Infrastructure.Commands;

public class ExternalRunEventArgs : CommandFinishedEventArgs
{
	public bool IsSuccessfulRun;

	public ExternalRunEventArgs(bool isRunOk)
	{
		IsSuccessfulRun = isRunOk;
	}
}
