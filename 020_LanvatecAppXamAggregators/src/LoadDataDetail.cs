namespace Lanvatec.AppXam.Aggregators
{
    /// <summary>
    /// One entry of a detail request (a list of these is published); answered with NewDataDetail.
    /// </summary>
    public class LoadDataDetail
    {
        public string ContentName { get; set; }
        public string ContentId { get; set; }
        public bool FocusOnSelect { get; set; }
    }
}
