// Stand-in for Prism's event base class (Prism is served by no registry): only the type that the
// project's own LogoutEvent derives from; nothing publishes or subscribes to it.
namespace Prism.Events
{
    public class PubSubEvent<TPayload>
    {
    }
}
