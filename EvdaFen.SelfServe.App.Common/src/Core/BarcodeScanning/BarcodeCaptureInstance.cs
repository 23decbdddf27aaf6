/*
 * Records one barcode scan attempt and its outcome. A caller passes the scanned text to Attempt,
 * which stores it and calls the subclass's Validate. Validate either sets Result and ParsedOutput
 * on success or calls Fail with the invalid-barcode message. DidNotScan records a non-successful
 * reason when nothing was read, and HasFailed, CouldNotScan and HasSucceeded then read Result.
 * BasicBarcodeCaptureInstance accepts any non-blank text unchanged, while
 * PackageBarcodeCaptureInstance needs a package barcode with a valid checksum and outputs its
 * consignment code.
 */
using System;
using EvdaFen.Barcodes.PackageBarcodes;

namespace EvdaFen.SelfServe.App.Common.Core.BarcodeScanning
{
    public abstract class BarcodeCaptureInstance
    {
        /// <summary>
        /// The getter is protected, so only subclasses can read the stored barcode; outside code
        /// can only set it.
        /// </summary>
        public string Barcode { protected get; set; }
        public string Message { get; set; }
        public string ParsedOutput { get; set; }
        public BarcodeScanAttemptResult Result { get; set; }

        public void Fail(string message)
        {
            Result = BarcodeScanAttemptResult.Failed;
            Message = message;
        }

        public void Success(string message)
        {
            Result = BarcodeScanAttemptResult.Successful;
            Message = message;
        }

        public bool HasFailed()
        {
            return Result == BarcodeScanAttemptResult.Failed;
        }
        
        public bool CouldNotScan()
        {
            return Result == BarcodeScanAttemptResult.CouldNotScan;
        }

        public bool HasSucceeded()
        {
            return Result == BarcodeScanAttemptResult.Successful;
        }

        /// <summary>
        /// Implementations must set Result themselves. Attempt does not clear Result, Message or
        /// ParsedOutput first, so a failed attempt keeps the ParsedOutput of an earlier success on
        /// the same instance.
        /// </summary>
        protected abstract void Validate();

        public void Attempt(string barcode)
        {
            Barcode = barcode;
            Validate();
        }
        
        /// <summary>
        /// Successful is rejected with ArgumentOutOfRangeException, so that result can only come
        /// from Attempt or Success. Any other reason is stored and the barcode is cleared, while
        /// Message is left unchanged.
        /// </summary>
        public void DidNotScan(BarcodeScanAttemptResult reason)
        {
            if (reason == BarcodeScanAttemptResult.Successful)
                throw new ArgumentOutOfRangeException(nameof(reason), "Scan attempt was successful");
            
            Barcode = string.Empty;
            Result = reason;
        }
    }

    public class BasicBarcodeCaptureInstance : BarcodeCaptureInstance
    {
        protected override void Validate()
        {
            try
            {
                if (!string.IsNullOrWhiteSpace(Barcode))
                {
                    ParsedOutput = Barcode;
                    // Sets Result directly instead of calling Success, so Message keeps whatever
                    // it held before.
                    Result = BarcodeScanAttemptResult.Successful;
                }
                else
                {
                    Fail(Resources.Common_InvalidBarcode);
                }
            }
            catch (Exception)
            {
                Fail(Resources.Common_InvalidBarcode);
            }
        }
    }

    public class PackageBarcodeCaptureInstance : BarcodeCaptureInstance
    {
        protected override void Validate()
        {
            try
            {
                var parser = new PackageBarcodeParser();
                // Any parse error lands in the catch below and becomes the same invalid-barcode
                // failure as a bad checksum.
                var packageBarcode = parser.Parse(Barcode);
                if (packageBarcode.IsChecksumValid())
                {
                    ParsedOutput = packageBarcode.ConsignmentCode.ToString();
                    Result = BarcodeScanAttemptResult.Successful;
                }
                else
                {
                    Fail(Resources.Common_InvalidBarcode);
                }
            }
            catch (Exception)
            {
                Fail(Resources.Common_InvalidBarcode);
            }
        }
    }
}
