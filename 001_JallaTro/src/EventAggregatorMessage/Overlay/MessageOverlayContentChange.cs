/*
 * Message telling an overlay which screen to show as its content. It pairs an OverlayType with an
 * RScreen. GetNavigationItem prepares a navigation screen for such a message. It resolves
 * NaPotiViewModel from the IoC container and fills in the route, its status, the recalculation
 * settings and the event playback flag. It only returns the screen, so the caller still has to
 * wrap it in a message and publish it.
 */
using Caliburn.Micro;
using JallaTro.Data.DTO.Routing;
using JallaTro.Data.UserRoute;
using JallaTro.ViewModels;
using Lanvatec.AppXam.Pages;

namespace JallaTro.EventAggregatorMessage.Overlay
{
    public class MessageOverlayContentChange
    {
        public OverlayType Overlay { get; set; }
        public RScreen Content { get; set; }

        public MessageOverlayContentChange(OverlayType overlay, RScreen content)
        {
            Overlay = overlay; Content = content;
        }

        /// <summary>
        /// Recalculation uses RouteProfile.Fastest unless another profile is passed.
        /// </summary>
        public static NaPotiViewModel GetNavigationItem(UserRouteNew route, RouteStatusResponseDTO status, bool recalculateIfRoaming, bool playEventsOnStart, string recalculateProfile = RouteProfile.Fastest)
        {
            var vm = IoC.Get<NaPotiViewModel>();

            vm.RouteStatus = status;
            vm.Route = route;
            vm.RecalculateOnRoaming = recalculateIfRoaming;
            vm.RecalculateProfile = recalculateProfile;
            vm.PlayEventsOnStart = playEventsOnStart;

            return vm;
        }
    }
}
