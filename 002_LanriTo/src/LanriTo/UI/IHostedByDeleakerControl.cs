namespace LanriTo.UI
{
    /// <summary>
    /// A view held by DeleakerControl; Initialize is called once, after the view is created.
    /// </summary>
    public interface IHostedByDeleakerControl
    {
        void Initialize(DeleakerControl deleakerControl);
    }
}
