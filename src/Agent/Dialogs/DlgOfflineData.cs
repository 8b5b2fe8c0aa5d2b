namespace Agent.Dialogs
{
    /// <summary>
    /// The pen's offline-data dialog that holds the OfflineDataPanel rows. Nothing opens it yet:
    /// offline-data transfer is not offered.
    /// </summary>
    public class DlgOfflineData : MetroFramework.Forms.MetroForm
    {
    }
}
