// Imported by Addin/TcApplication.cs, which uses no type of it; declared so that the using directive resolves.
namespace Valdano.DradaRio.BoostDesign.Resources.Images
{
}
