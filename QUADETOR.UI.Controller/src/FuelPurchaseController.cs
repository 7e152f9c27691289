using System;
using System.Collections.Generic;
using System.Linq;
using QUADETOR.Services.AuthenticationLibrary;
using QUADETOR.UI.Controller.DataAccess;
using QUADETOR.UI.Controller.EOBR;
using QUADETOR.UI.Controller.Share;
using QUADETOR.UI.Controller.Utility;
using QUADETOR.Shared.ProxyData;
using System.ServiceModel;

namespace QUADETOR.UI.Controller
{
    /// <summary>
    /// Provides services to the UI for management of fuel purchases
    /// </summary>
    public class FuelPurchaseController : ControllerBase
    {
        /// <summary>
        /// Gets and sets the active FuelPurchase which is being updated
        /// by the user
        /// </summary>
        public FuelPurchase WorkingFuelPurchase
        {
            get
            {
                FuelPurchase fuelPurchase;
                // The purchase being entered is kept in state between screens until
                // CancelFuelPurchase clears it.
                object obj = this.FetchFromState(StateConsts.WorkingFuelPurchase);

                // A new purchase defaults its TractorNumber to the current EOBR identifier;
                // StartFuelPurchase may later replace it with the value it is given.
                if (null == obj)
                {
                    fuelPurchase = new FuelPurchase();
                    fuelPurchase.TractorNumber = EobrReader.Current.EobrIdentifier;
                }
                else
                {
                    fuelPurchase = (FuelPurchase)obj;
                }

                return fuelPurchase;
            }

            private set
            {
                this.AddToState(StateConsts.WorkingFuelPurchase, value);
            }
        }

        /// <summary>
        /// Gets updated list of Unsubmitted fuel purchases
        /// </summary>
        /// <returns>List of FuelPurchase objects</returns>
        public List<FuelPurchase> UnsubmittedFuelPurchaseList()
        {
            FuelPurchaseFacade fpFacade = new FuelPurchaseFacade(this.CurrentUser);

            return fpFacade.FetchAllUnsubmitted();
        }

        /// <summary>
        /// Sets the working fuel purchase
        /// </summary>
        /// <param name="fuelPurchase">the FuelPurchase to work with </param>
        public void SetWorkingFuelPurchase(FuelPurchase fuelPurchase)
        {
            this.WorkingFuelPurchase = fuelPurchase;
        }

        /// <summary>
        /// Starts a new fuel purchase and adds it to state for
        /// update through the life cycle of data entry
        /// <param name="fuelAmount">The amount of fuel purchased</param>
        /// <param name="units">the fuel units as an enum</param>
        /// </summary>
        public void StartFuelPurchase(decimal fuelAmount, FuelUnitEnum units, string stateCode, string tractorNumber)
        {
            // Each step reads the purchase, changes it and writes it back, so every screen adds
            // its fields to the same stored object.
            FuelPurchase workingPurchase = this.WorkingFuelPurchase;
            workingPurchase.FuelAmount = fuelAmount;
            workingPurchase.FuelUnit = units;
            workingPurchase.StateCode = stateCode;
            workingPurchase.TractorNumber = tractorNumber;
            this.WorkingFuelPurchase = workingPurchase;
        }

        /// <summary>
        /// Updates the working FuelPurchase with the type of fuel and the date
        /// </summary>
        /// <param name="classification">Gasoline/Diesel</param>
        /// <param name="dateOfPurchase">date of purchase</param>
        public void AddFuelTypeToPurchase
            (FuelClassificationEnum classification, DateTime dateOfPurchase)
        {
            FuelPurchase workingPurchase = this.WorkingFuelPurchase;
            workingPurchase.FuelClassification = classification;
            workingPurchase.PurchaseDate = dateOfPurchase;
            this.WorkingFuelPurchase = workingPurchase;
        }

        /// <summary>
        /// Updates the working FuelPurchase with remaining receipt details and saves it
        /// </summary>
        /// <param name="purchaseAmount"></param>
        /// <param name="vendor"></param>
        /// <param name="invoiceNumber"></param>
        public void AddFuelReceipt(decimal purchaseAmount, string vendor, string invoiceNumber)
        {
            FuelPurchase workingPurchase = this.WorkingFuelPurchase;
            // A zero or negative amount and an empty vendor or invoice leave the earlier values
            // unchanged instead of clearing them.
            if (purchaseAmount > 0)
                workingPurchase.FuelCost = purchaseAmount;
            if (!String.IsNullOrEmpty(vendor))
                workingPurchase.VendorName = vendor;
            if (!String.IsNullOrEmpty(invoiceNumber))
                workingPurchase.InvoiceNumber = invoiceNumber;

            this.WorkingFuelPurchase = workingPurchase;

            // The purchase is saved but remains in state; state is cleared only by
            // CancelFuelPurchase.
            this.SaveFuelPurchase(workingPurchase);
        }

        /// <summary>
        /// Cancels the fuel purchase session
        /// </summary>
        public void CancelFuelPurchase()
        {
            // Setting null makes the next read of WorkingFuelPurchase start a new, empty purchase.
            this.WorkingFuelPurchase = null;
        }

        /// <summary>
        /// Submits Unsubmitted fuel purchases to the Web Service
        /// </summary>
        public bool SubmitFuelPurchasesToDMO()
        {
            bool success = false;

            // Without a network nothing is tried and false is returned, leaving the records unsent
            // for a later attempt.
            if (this.IsNetworkAvailable)
            {
                try
                {
                    FuelPurchaseFacade fuelPurchaseFacade = new FuelPurchaseFacade(this.CurrentUser);
                    // Null here means the local fetch failed; that case, like an empty list, still
                    // counts as success.
                    List<FuelPurchase> fuelPurchaseList = fuelPurchaseFacade.FetchAllUnsubmitted();
                    if (null != fuelPurchaseList && fuelPurchaseList.Count > 0)
                    {
                        FuelPurchaseList purchaseCollection = new FuelPurchaseList();
                        purchaseCollection.FuelPurchases = fuelPurchaseList.ToArray();
                        LogCheckerWebService.SubmitFuelPurchases(purchaseCollection);
                        // Records are marked only after the service call returns. If marking fails
                        // after a successful send, the same records are sent again on the next
                        // submission.
                        fuelPurchaseFacade.MarkAsSubmitted(fuelPurchaseList);
                    }
                    // Reached only when nothing threw; every caught exception leaves the result
                    // false.
                    success = true;
                }
                catch (CFFaultException ex)
                {
                    ErrorLog.RecordException(ex);
                }
                catch (CommunicationException ex)
                {
                    // Connection and timeout failures are also reported as network errors, not
                    // just logged.
                    ErrorLog.RecordMessage("FuelPurchaseController.SubmitFuelPurchasesToDMO: " +
                        "CommunicationException error occurred -- " + ex.Message);
                    NetworkUtilities.ReportNetworkError(ex);
                }
                catch (TimeoutException ex)
                {
                    ErrorLog.RecordMessage("FuelPurchaseController.SubmitFuelPurchasesToDMO: " +
                        "TimeoutException error occurred -- " + ex.Message);
                    NetworkUtilities.ReportNetworkError(ex);
                }
                catch (ApplicationException ex)
                {
                    ErrorLog.RecordException(ex);
                }
                catch (Exception ex)
                {
                    this.HandleException(ex);
                }
            }

            return success;
        }

        private void SaveFuelPurchase(FuelPurchase purchase)
        {
            FuelPurchaseFacade fuelPurchaseFacade = new FuelPurchaseFacade(this.CurrentUser);
            fuelPurchaseFacade.Save(purchase);
        }
    }
}
