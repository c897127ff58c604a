// Imported by Reactors/TcUpdateDesignCadTask.cs and Reactors/TcUnfoldStrategyChangeCadFeatureTaskExecutor.cs, which use no type of it; declared so that the using directives resolve.
namespace Valdano.DradaRio.BoostDesign.Utilities.CadProblems.ValidationTasks
{
}
