/*
 * Models a Telerik ScheduleView slot that can be backed by a SchdAvailability record. While a
 * record is attached, Start, End, SLOTS and SlotCount read from it and write through to it;
 * without one, SLOTS and SlotCount use local fields. The slot's category and its appointment ID
 * are stored as entries in the slot's Resources collection, one per resource type, through the
 * static FindResourceByResourceType and UpdateResources helpers. Copy and CopyFrom share the
 * availability reference rather than duplicating it.
 */
using System;
using System.Windows;
using System.Windows.Media;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.ScheduleView;


namespace ClinSchd.Infrastructure.Models
{
    public class CustomSlot : Slot
    {
        public VerticalAlignment SlotCountVerticalAlignment { get; set; } = VerticalAlignment.Top;

        /// <summary>
        /// Used only while no availability is attached; once one is set, these values are ignored,
        /// not moved into it.
        /// </summary>
        private int _slots;
        private string _slotCount;
        private SchdAvailability _schdAvailability = null;

        public CustomSlot()
            : base()
        {
        }

        public CustomSlot(DateTime start, DateTime end)
            : base(start, end)
        {
        }

        public CustomSlot(DateTime start, DateTime end, Category slotCategory)
            : this(start, end)
        {
            this.SlotCategory = slotCategory;
        }

        public CustomSlot(SchdAvailability schdAvailability)
            : this()
        {
            this.SchdAvailability = schdAvailability;
        }

        public CustomSlot(SchdAvailability schdAvailability, Category category)
            : this(schdAvailability)
        {
            this.SlotCategory = category;
        }

        public string AccessTypeID
        {
            get
            {
                if (this._schdAvailability == null)
                {
                    // A slot with no availability reports the unavailable access type instead of
                    // null.
                    return Keys.AccessTypes.Unavailable;
                }

                return this._schdAvailability.ACCESSTYPEID;
            }
        }

        public SchdAvailability SchdAvailability
        {
            get { return _schdAvailability; }
            set
            {
                // The value must not be null, since its times and IDs are read below; a missing
                // START_TIME or END_TIME keeps the slot's current bound.
                _schdAvailability = value;

                if (value.START_TIME.HasValue)
                {
                    base.Start = value.START_TIME.Value;
                }

                if (value.END_TIME.HasValue)
                {
                    base.End = value.END_TIME.Value;
                }
                

                // Resource name, a caret, then the appointment ID: "A" and "17" give "A^17", and a
                // null part adds nothing.
                UniqueID = "" + value.RESOURCENAME + "^" + value.APPOINTMENTID;

                // Keeps the appointment ID as the "SlotID" resource, replacing any earlier one.
                UpdateResources(this, _schdAvailability.APPOINTMENTID, "SlotID");

                base.OnPropertyChanged("SchdAvailability");
            }
        }

        public Category SlotCategory
        {
            get
            {
                Resource resource = FindResourceByResourceType(this, "Category");

                if (resource == null)
                {
                    return null;
                }

                // Only the category name is stored, so the getter returns whatever
                // Keys.ColorCodes.SlotCategories holds for that name.
                return Keys.ColorCodes.SlotCategories[resource.ResourceName];
            }
            set
            {
                UpdateResources(this, value.CategoryName, "Category");
            }
        }

        public string SlotCount
        {
            get
            {
                if (this._schdAvailability == null)
                {
                    return this._slotCount;
                }

                return this._schdAvailability.SlotCount;
            }
            set
            {
                if (this._schdAvailability == null)
                {
                    this._slotCount = value;
                }
                else
                {
                    this._schdAvailability.SlotCount = value;
                }
            }
        }

        public bool HasAvailability
        {
            // True when SlotCount is non-empty, which is not the same as having an availability
            // attached.
            get { return !String.IsNullOrEmpty(this.SlotCount); }
        }

        public Brush SlotCountBackground
        {
            get { return Keys.ColorCodes.AvailableSlotsAreaColor; }
        }

        public Brush AvailableSlotBorderColor
        {
            get { return Keys.ColorCodes.AvailableSlotBorderColor; }
        }

        public string UniqueID { get; set; }

        public int SLOTS
        {
            get { return (this._schdAvailability == null) ? this._slots : this._schdAvailability.SLOTS; }
            set
            {
                if (this._schdAvailability == null)
                {
                    this._slots = value;
                }
                else
                {
                    this._schdAvailability.SLOTS = value;
                }
            }
        }
        
        public override Slot Copy()
        {
            // Start from this slot's times, then CopyFrom fills in the rest.
            Slot other = new CustomSlot(base.Start, base.End);

            other.CopyFrom(this);

            return other;
        }

        public override void CopyFrom(Slot other)
        {
            CustomSlot otherSlot = other as CustomSlot;

            // A source that is not a CustomSlot is ignored entirely, including the base copy.
            if (otherSlot != null)
            {
                // The availability reference is shared, not cloned. The copy and the source then
                // edit the same availability, and a source without one leaves this slot's as it is.
                if (otherSlot.SchdAvailability != null) this.SchdAvailability = otherSlot.SchdAvailability;
                Category otherCategory = otherSlot.SlotCategory;
                if (otherCategory != null) this.SlotCategory = otherCategory;
                // These run after the availability is set, so they write to the shared record or,
                // if the source had none, to this slot's own record.
                this.SLOTS = otherSlot.SLOTS;
                this.SlotCount = otherSlot.SlotCount;

                base.CopyFrom(otherSlot);
            }
        }

        /// <summary>
        /// Hides base.End with new, so the write-through happens only when the slot is used as a
        /// CustomSlot; setting End through a Slot reference leaves the availability untouched.
        /// </summary>
        public new DateTime End
        {
            get
            {
                return base.End;
            }
            set
            {
                if (_schdAvailability != null) _schdAvailability.END_TIME = value;

                base.End = value;
            }
        }

        /// <summary>
        /// Like End, this write-through applies only through a CustomSlot reference.
        /// </summary>
        public new DateTime Start
        {
            get
            {
                return base.Start;
            }
            set
            {
                if (_schdAvailability != null) _schdAvailability.START_TIME = value;

                base.Start = value;
            }
        }

        /// <summary>
        /// Returns the first resource whose type matches exactly (case-sensitive), or null if none
        /// matches.
        /// </summary>
        public static Resource FindResourceByResourceType(Slot slot, string resourceType)
        {
            foreach (Resource resource in slot.Resources)
            {
                if (resource.ResourceType == resourceType)
                {
                    return resource;
                }
            }

            return null;
        }

        /// <summary>
        /// Renames an existing resource of that type instead of adding another, so repeated calls
        /// keep a single entry per type.
        /// </summary>
        public static void UpdateResources(Slot slot, string resourceValue, string resourceType)
        {
            Resource resource = FindResourceByResourceType(slot, resourceType);

            if (resource == null)
            {
                slot.Resources.Add(new Resource(resourceValue, resourceType));
            }
            else
            {
                resource.ResourceName = resourceValue;
            }
        }
    }
}
