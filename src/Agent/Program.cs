using System;
using System.Windows.Forms;

namespace Agent
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.Run(MainFrm.GetInstance());
        }
    }
}
