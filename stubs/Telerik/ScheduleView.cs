// Stand-in for Telerik's ScheduleView data types: Slot, Resource, Appointment, IAppointment,
// ICategory and Category. The project's own code, written from the callers (the scheduler models of
// ClinSchd.Infrastructure): plain data objects that report property changes.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Media;
using Telerik.Windows.Controls.ScheduleView;

namespace Telerik.Windows.Controls.ScheduleView
{
    /// <summary>A resource (such as a room or a kind of entry) tagged on slots and appointments.</summary>
    public class Resource
    {
        public Resource(string resourceName, string resourceType)
        {
            ResourceName = resourceName;
            ResourceType = resourceType;
        }

        public string ResourceName { get; set; }

        public string ResourceType { get; }

        public override string ToString() => ResourceType + ": " + ResourceName;
    }

    /// <summary>A colour category of appointments or slots.</summary>
    public interface ICategory
    {
        string CategoryName { get; }

        string DisplayName { get; }

        Brush CategoryBrush { get; }
    }

    /// <summary>An entry of a schedule.</summary>
    public interface IAppointment
    {
        /// <summary>
        /// This stub's interface declares only a subject and two times; Telerik's IAppointment
        /// declares more members, such as IsAllDayEvent and TimeZone.
        /// </summary>
        string Subject { get; set; }

        DateTime Start { get; set; }

        DateTime End { get; set; }
    }

    /// <summary>A span of time with resources.</summary>
    public class Slot : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private void Set<T>(ref T field, T value, string propertyName)
        {
            if (Equals(field, value))
                return;
            field = value;
            OnPropertyChanged(propertyName);
        }

        private DateTime _start;
        private DateTime _end;

        public Slot()
        {
        }

        public Slot(DateTime start, DateTime end)
        {
            _start = start;
            _end = end;
        }

        public DateTime Start
        {
            get => _start;
            set => Set(ref _start, value, nameof(Start));
        }

        public DateTime End
        {
            get => _end;
            set => Set(ref _end, value, nameof(End));
        }

        public ObservableCollection<Resource> Resources { get; } = new ObservableCollection<Resource>();

        /// <summary>A new slot with the same times and resources.</summary>
        public virtual Slot Copy()
        {
            var copy = new Slot();
            copy.CopyFrom(this);
            return copy;
        }

        /// <summary>Takes over the other slot's times and resources.</summary>
        public virtual void CopyFrom(Slot other)
        {
            if (other == null || ReferenceEquals(other, this))
                return;
            Start = other.Start;
            End = other.End;
            Resources.Clear();
            foreach (Resource resource in other.Resources)
                Resources.Add(new Resource(resource.ResourceName, resource.ResourceType));
        }
    }

    /// <summary>An appointment: subject, body, times, category and resources.</summary>
    public class Appointment : IAppointment, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private void Set<T>(ref T field, T value, string propertyName)
        {
            if (Equals(field, value))
                return;
            field = value;
            OnPropertyChanged(propertyName);
        }

        private string _subject;
        private string _body;
        private DateTime _start;
        private DateTime _end;
        private string _uniqueId;
        private ICategory _category;

        public string Subject
        {
            get => _subject;
            set => Set(ref _subject, value, nameof(Subject));
        }

        public string Body
        {
            get => _body;
            set => Set(ref _body, value, nameof(Body));
        }

        public DateTime Start
        {
            get => _start;
            set => Set(ref _start, value, nameof(Start));
        }

        public DateTime End
        {
            get => _end;
            set => Set(ref _end, value, nameof(End));
        }

        public string UniqueId
        {
            get => _uniqueId;
            set => Set(ref _uniqueId, value, nameof(UniqueId));
        }

        public ICategory Category
        {
            get => _category;
            set => Set(ref _category, value, nameof(Category));
        }

        public ObservableCollection<Resource> Resources { get; } = new ObservableCollection<Resource>();
    }
}

namespace Telerik.Windows.Controls
{
    /// <summary>A named colour category.</summary>
    public class Category : ICategory
    {
        public Category(string categoryName, Brush categoryBrush)
        {
            CategoryName = categoryName;
            DisplayName = categoryName;
            CategoryBrush = categoryBrush;
        }

        public string CategoryName { get; set; }

        public string DisplayName { get; set; }

        public Brush CategoryBrush { get; set; }

        public override string ToString() => DisplayName;
    }
}
