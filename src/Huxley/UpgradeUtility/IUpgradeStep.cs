/*
 * Defines a disposable upgrade step that exposes its event details, raises status updates through
 * an event, and offers an int-returning initialisation and a Process method.
 */
using System;
using VALNEVIK.Huxley.API.Upgrader;

namespace VALNEVIK.Huxley.UpgradeUtility
{
    internal delegate void StatusHandler(UpgraderEventDetails eventDetails);

    internal interface IUpgradeStep : IDisposable
    {
        UpgraderEventDetails EventDetails { get; }
        event UpgradeStep.StatusHandler OnStatusUpdateEvent;
        int InitialiseStep();
        void Process();
    }
}
