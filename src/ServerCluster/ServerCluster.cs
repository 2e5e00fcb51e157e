/*
 * Shared server-side types: an entity record pairing a Guid with its type, enums naming
 * permissions, IM account kinds, licensed client features and tabs, a tab allow-list, empty task
 * and opportunity classes, and a start/stop contract for monitors.
 */
using System;
using System.Collections.Generic;

namespace PELDEBEX.ServerCluster.Object
{
    public class Entity
    {
        public Guid Id { get; set; }

        public PELDEBEX.Client.Framework.Business.EntityType EntityType { get; set; }
    }
}

namespace PELDEBEX.ServerCluster.Common
{
    public enum Permission
    {
        AllowDeleteEntity
    }
}

namespace PELDEBEX.ServerCluster.IM
{
    public enum IMAccountType
    {
        Skyper
    }
}

namespace PELDEBEX.ServerCluster.License
{
    public enum ClientFeatureType
    {
        Email, AppointmentCalendar, Note, Recording, RecordingCompliance, Fax, BulkEmail, MergeLetters,
        DeskPhone, MapLocation, Summary, ShareToProject, PhoneCall
    }
}

namespace PELDEBEX.ServerCluster.Entity
{
    public enum TabsEnum
    {
        Email, Appointment, Note, Recording, Letter, Task, Opportunity, Document
    }

    public class PermittedTabs
    {
        public List<TabsEnum> Tabs { get; set; } = new List<TabsEnum>();

        /// <summary>
        /// Linear search of Tabs, so an empty list allows no tab and duplicate entries change
        /// nothing.
        /// </summary>
        public bool IsAllowed(TabsEnum tab)
        {
            return this.Tabs.Contains(tab);
        }
    }
}

namespace PELDEBEX.ServerCluster.Task
{
    public class Task
    {
    }
}

namespace PELDEBEX.ServerCluster.Opportunity
{
    public class Opportunity
    {
    }
}

namespace PELDEBEX.ServerCluster.Module
{
    /// <summary>
    /// Implementers are expected to be started with Start and halted with Stop.
    /// </summary>
    public interface IMonitor
    {
        void Start();

        void Stop();
    }
}
