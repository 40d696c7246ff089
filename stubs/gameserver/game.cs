// Stand-in game, not a real one: the stand-in game server (serve.sh) builds it as each game's
// executable. It shows which game ran and from which working folder, so a Play can be seen.
using System;
using System.Windows.Forms;

static class StandInGame
{
    static void Main()
    {
        string text = AppDomain.CurrentDomain.FriendlyName + " is running in " + Environment.CurrentDirectory;
        Console.WriteLine(text);
        MessageBox.Show(text, AppDomain.CurrentDomain.FriendlyName);
    }
}
