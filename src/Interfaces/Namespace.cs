// Imported by Reactors/TcHandleToolTypeValidations.cs, TcSetDefaultFormStateTaskExecutor.cs and TcSetUse2DExportPlaneGeometryTaskExecutor.cs, which use no type of it; declared so that the using directives resolve.
namespace Valdano.DradaRio.BoostDesign.Interfaces
{
}
