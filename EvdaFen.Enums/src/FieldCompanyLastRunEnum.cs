namespace EvdaFen.Enums
{
  /// <summary>
  /// An enumeration for the various extracts, reports and integration processes that Evdafen runs each day
  /// </summary>
  public enum FieldCompanyLastRunEnum
  {
    /// <summary>
    /// Value 12 is not used; the next member after WorkflowOrderExport is 13.
    /// </summary>
    NtlTransactionBatchInterfaceType3ExtractionSeeBttNtlType3Extraction = 1,
    /// <summary>
    /// The stored proc delivery item event integration procedure.
    /// </summary>
    StoredProcDeliveryItemEventIntegrationProcedure = 2,
    /// <summary>
    /// The stored proc BSP dispatchreport.
    /// </summary>
    StoredProcBspDispatchreport = 3,
    /// <summary>
    /// The weekly stock movement summary.
    /// </summary>
    WeeklyStockMovementSummary = 4,
    /// <summary>
    /// The weekly stock movement detail.
    /// </summary>
    WeeklyStockMovementDetail = 5,
    /// <summary>
    /// The tornerio inbound report.
    /// </summary>
    TornerioInboundReport = 6,
    /// <summary>
    /// The UTL order despatches report.
    /// </summary>
    UtlOrderDespatchesReport = 7,
    /// <summary>
    /// The tornerio returns report.
    /// </summary>
    TornerioReturnsReport = 8,
    /// <summary>
    /// The tornerio dispatch report.
    /// </summary>
    TornerioDispatchReport = 9,
    /// <summary>
    /// The welbeza order export report.
    /// </summary>
    WelbezaOrderExportReport = 10,
    /// <summary>
    /// The workflow order export.
    /// </summary>
    WorkflowOrderExport = 11,
    /// <summary>
    /// The weekly inbound quarantined event report.
    /// </summary>
    WeeklyInboundQuarantinedEventReport = 13,
    /// <summary>
    /// The syvoza dispatch report.
    /// </summary>
    SyvozaDispatchReport = 14,
    /// <summary>
    /// The purchase order replen.
    /// </summary>
    PurchaseOrderReplen = 15,
    /// <summary>
    /// Job export to ECourier
    /// </summary>
    ECourierJobExport = 16,
    /// <summary>
    /// The selsanex order import v2.
    /// </summary>
    SelsanexOrderImportV2 = 17,
    /// <summary>
    /// The selsanex grn report.
    /// </summary>
    SelsanexGrnReport = 18,
    /// <summary>
    /// The XML di prefix event export.
    /// </summary>
    XmlDiPrefixEventExport = 19,
    /// <summary>
    /// The arch express dublin preadvice.
    /// </summary>
    ArchExpressDublinPreadvice = 20,
    /// <summary>
    /// The order marketplace.
    /// </summary>
    OrderMarketplace = 21,
    /// <summary>
    /// The pelvitia daily export last part request field person order item id used.
    /// </summary>
    PelvitiaDailyExportLastPartRequestFieldPersonOrderItemIdUsed = 22,
    /// <summary>
    /// The automatic stock item creation from purchase order items.
    /// </summary>
    AutomaticStockItemCreationFromPurchaseOrderItems = 23,
    /// <summary>
    /// The pelvitia france fr daily export last part request field person order item id used.
    /// </summary>
    PelvitiaFranceFrDailyExportLastPartRequestFieldPersonOrderItemIdUsed = 24,
    /// <summary>
    /// The pelvitia france fr daily export last transactionreference used for good bad.
    /// </summary>
    PelvitiaFranceFrDailyExportLastTransactionreferenceUsedForGoodBad = 25,
    /// <summary>
    /// Values 26 to 30 have no summaries. New jobs take numbers after 30.
    /// </summary>
    GenericEventIntegrationExportLastDeliveryItemEventidExported = 26,
    DhlUkEventExport = 27,
    GenericToteExport = 28,
    IxnenorEventExport = 29,
    StoredProcBttCopyTotePodEventToItem = 30
  }
}
