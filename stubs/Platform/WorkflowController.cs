// Replacement for the maker's platform (Valdano.DradaRio.WorkflowController): a small working replacement holding only the members the add-in calls.
using System;

namespace Valdano.DradaRio.WorkflowController
{
    public class TcUpdateEventInfo
    {
        public TcUpdateEventInfo(Uri activationUri)
        {
            ActivationUri = activationUri;
        }

        public Uri ActivationUri { get; }
    }
}
