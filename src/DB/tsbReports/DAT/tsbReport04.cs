namespace DB.tsbReports.DAT
{
    /// <summary>
    /// The same rows as report 03, which 04 lays out one row per plan.
    /// </summary>
    public class tsbReport04 : tsbReport03
    {
    }
}
