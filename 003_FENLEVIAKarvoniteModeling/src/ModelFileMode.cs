/*
 * The two modes for a model file: Create or Open.
 */
namespace FENLEVIA.Karvonite.Modeling
{
	public enum ModelFileMode
	{
		Create,
		Open,
	}
}
