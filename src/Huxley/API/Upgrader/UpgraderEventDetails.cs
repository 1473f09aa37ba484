namespace VALNEVIK.Huxley.API.Upgrader
{
    /// <summary>The progress of the upgrade: the current step and how far it has got.</summary>
    public class UpgraderEventDetails
    {
        public int CurrentStepNumber { get; set; }
        public StepType UpgradeStepType { get; set; }
        public string StepDescription { get; set; }
        /// <summary>True when the step has just started.</summary>
        public bool IsNewStep { get; set; }
        public int TotalStepItems { get; set; }
        public int CurrentStepItemNumber { get; set; }
    }
}
