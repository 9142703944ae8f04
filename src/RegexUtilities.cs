using System.Text.RegularExpressions;

/// <summary>
/// Checks of user-typed text.
/// </summary>
public class RegexUtilities {
	// Something before one @, then a domain with at least one dot, with no spaces anywhere.
	private static readonly Regex emailPattern = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s.]+$");

	public bool IsValidEmail(string text)
	{
		if (string.IsNullOrEmpty(text))
			return false;
		return emailPattern.IsMatch(text);
	}
}
