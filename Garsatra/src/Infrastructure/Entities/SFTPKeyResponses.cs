namespace Garsatra.Infrastructure.Entities
{
	/// <summary>What checking an SFTP private key file with a password gave.</summary>
	public enum SFTPKeyResponses
	{
		Accepted,
		NeedPassword,
		PasswordRequired,
		WrongPassword,
		WrongFormat,
		WrongPath
	}
}
