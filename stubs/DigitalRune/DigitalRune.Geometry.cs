// Replacement for a third-party mesh library (DigitalRune.Geometry) that NuGet does not serve; it holds only the members the add-in calls.
namespace DigitalRune.Geometry
{
}
