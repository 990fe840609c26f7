namespace Brimeto.MGISSDK.Data.Field
{
    /// <summary>
    /// A project of the signed-in account: it holds the jobs and the form templates the forms are
    /// collected with.
    /// </summary>
    public class Project
    {
        public string Id { get; set; }

        public string Name { get; set; }
    }
}
