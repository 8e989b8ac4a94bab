/// <summary>
/// One stage of a location.
/// </summary>
public class level {
	public string sceneName;
}
