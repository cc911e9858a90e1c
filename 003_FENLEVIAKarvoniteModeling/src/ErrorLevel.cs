/*
 * Severity levels a model element error can carry, from FatalError down to Message.
 */
namespace FENLEVIA.Karvonite.Modeling
{
	public enum ErrorLevel
	{
		FatalError,
		Error,
		Warning,
		Message
	}
}
