// Imported by PropertyPanel/ShowStrategy/TcCadPartShowPropertyStrategy.cs, which use no type of it; declared so that the using directives resolve.
namespace Valdano.DradaRio.BoostDesignInfraInterface
{
}
