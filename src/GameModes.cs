/// <summary>
/// The fight's rules; Normal is the ordinary fight, Boxing the one where no part deals hits.
/// </summary>
public class GameModes
{
	public enum Mode
	{
		Normal,
		Boxing
	}
}
