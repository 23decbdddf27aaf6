namespace EvdaFen.SelfServe.App.Features.Returns
{
    /// <summary>
    /// What is wrong with one return item: a mandatory serial number or customer reference that is
    /// missing.
    /// </summary>
    public class ReturnItemsConditioningValidatorResult
    {
        public bool SerialNumberIsInvalid { get; set; }

        public bool CustomerRefIsInvalid { get; set; }
    }
}
