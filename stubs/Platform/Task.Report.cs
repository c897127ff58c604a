// Replacement for the maker's platform (Valdano.DradaRio.Task.Report): a small working replacement holding only the members the add-in calls.
// No namespace is declared: the add-in uses no member of it, and a namespace Valdano.DradaRio.Task would hide System.Threading.Tasks.Task
// from every Valdano.DradaRio.* file that calls Task.Run or Task.Delay (src/Addin/TcApplication.cs, src/Tools/TcLaserPreparationTool.cs).
