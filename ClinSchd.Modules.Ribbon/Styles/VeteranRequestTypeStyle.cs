using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Events;
using ClinSchd.Infrastructure.Events;
using ClinSchd.Infrastructure.Models;

namespace ClinSchd.Modules.Ribbon.Styles
{
    //See individual areas where VeteranRequestTypeStyle is used via StyleSelector in Xaml
    //Added like this so the style can be changed based on request being a VAR request or not. 
    //It was requested I not change the backgrounds unless it is VAR

    //WARNING!!! 
    //You cannot use PrismApplicationBase.Current when using StyleSelectors because PrisimApplicationBase.Current is a different instace, it
    //creates a circular style xaml load issue because PrismApplicationBase.Current is null.
    //USE CAUTION WITH StyleSelector styles

    public class VeteranRequestTypeStyle : StyleSelector
    {
        //WARNING!!!
        //You cannot use PrismApplicationBase.Current when using StyleSelectors because PrisimApplicationBase.Current is a different instace, it
        //creates a circular style xaml load issue because PrismApplicationBase.Current is null.
        //USE CAUTION WITH StyleSelector styles

        //hard link to event aggregator since this is a visual class.
        public readonly IEventAggregator EventAggregator;
        private readonly object _VAR_ServiceStatus_Lock = new object();
        /// <summary>
        /// Starts at the enum default, so veteran rows get the down style until a status event
        /// reports UP.
        /// </summary>
        private VAR_StatusEnum _VAR_ServiceStatus = default(VAR_StatusEnum);

        /// <summary>
        /// Used when the selector is created from XAML; no event subscription is made, so the
        /// status stays at its default for this instance.
        /// </summary>
        public VeteranRequestTypeStyle()
        { }

        public VeteranRequestTypeStyle(IEventAggregator eventAggregator)
        {
            EventAggregator = eventAggregator;
            // Delivered on the UI thread, so status updates arrive on the same thread that selects
            // styles.
            EventAggregator.GetEvent<VAR_ServiceStatusEvent>().Subscribe(VAR_ServiceStatusEventHandler, ThreadOption.UIThread);
        }

        /// <summary>
        /// Returns the down style only for a veteran request while the last known status is
        /// anything but UP; other requests get the up style, and non-request items get null, which
        /// leaves the default style.
        /// </summary>
        public override Style SelectStyle(object item, DependencyObject container)
        {
            if (item is AppointmentRequest)
            {
                var req = item as AppointmentRequest;
                if (req.IsVeteran && !VAR_ServiceStatus.Equals(VAR_StatusEnum.UP))
                {
                    return VaosServiceDownStyle;
                }

                return VaosServiceUpStyle;
            }
            return null;
        }

        public Style VaosServiceUpStyle { get; set; }

        public Style VaosServiceDownStyle { get; set; }

        public VAR_StatusEnum VAR_ServiceStatus
        {
            get
            {
                // Guarded by a lock so a status update and a style lookup never interleave on the
                // field.
                lock (_VAR_ServiceStatus_Lock)
                {
                    return _VAR_ServiceStatus;
                }
            }
            private set
            {
                lock (_VAR_ServiceStatus_Lock)
                {
                    if (value != _VAR_ServiceStatus)
                    {
                        _VAR_ServiceStatus = value;
                    }
                }
            }
        }

        private void VAR_ServiceStatusEventHandler(VAR_StatusEnum status)
        {
            VAR_ServiceStatus = status;
        }
    }
}
