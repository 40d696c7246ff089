// Stand-in for the Windows Script Host COM interop (IWshRuntimeLibrary), which no package registry
// serves and whose COM reference does not build here. Only the members that
// InstallerForm.CreateShortcut calls are declared; the real COM class behind them is Windows' own.
namespace IWshRuntimeLibrary
{
    public interface WshShell
    {
        object CreateShortcut(string pathLink);
    }

    public interface IWshShortcut
    {
        string TargetPath { get; set; }
        string WorkingDirectory { get; set; }
        void Save();
    }
}
