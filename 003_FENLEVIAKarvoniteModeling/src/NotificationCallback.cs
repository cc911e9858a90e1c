/*
 * A generic callback that receives a single model element of type TElement.
 */
namespace FENLEVIA.Karvonite.Modeling
{
	internal delegate void NotificationCallback<TElement>(TElement element) where TElement : ModelElement;
}
