/*
 * Declares a single Localize method for implementing types to provide.
 */
namespace com.lorvebex.dradedor
{
	internal interface ILocalizable
	{
		void Localize();
	}
}
