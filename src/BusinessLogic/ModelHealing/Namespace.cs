// Imported by Reactors/TcCorrectPartStructureTaskExecutor.cs, which use no type of it; declared so that the using directives resolve.
namespace Valdano.DradaRio.BoostDesign.BusinessLogic.ModelHealing
{
}
