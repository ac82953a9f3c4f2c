namespace DB.tsbReports.DAT
{
    /// <summary>
    /// Report 07's query over the commissioned cases (委辦).
    /// </summary>
    public class tsbReport08 : tsbReport07
    {
        protected override string Kind { get { return "委辦"; } }

        protected override string PayeeColumn { get { return "受委辦單位"; } }
    }
}
