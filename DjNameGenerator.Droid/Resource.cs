/*
 * Exposes the generated resource ID constants as Resource in this namespace.
 */
namespace DjNameGenerator.Droid
{
    public class Resource : _Microsoft.Android.Resource.Designer.ResourceConstant
    {
    }
}
