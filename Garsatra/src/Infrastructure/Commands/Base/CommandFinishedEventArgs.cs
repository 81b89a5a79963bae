/*
 * Event data with no members beyond those of EventArgs.
 */
using System;

namespace Garsatra.Infrastructure.Commands.Base
{
	public class CommandFinishedEventArgs : EventArgs
	{
	}
}
