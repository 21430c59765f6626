/*
 * Copies a logged-in user's data from a UserModel into the static fields of
 * SharedUtilityFunctions. SetDefaultValues stores privileges, user, token, view and plan name,
 * then starts getUserCurrency and updatePushNotificationKey without awaiting them, so gCurrency
 * can change after it returns. SetSubscriptionValues reads gSubscriptions, so its answer reflects
 * the subscriptions last stored by SetDefaultValues. The async helpers catch their own exceptions
 * and write them to the console.
 */
using App4.AVLViewShared.Model;
using App4.AVLViewShared.Services;
using App4.Services;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;

namespace App4.AVLViewShared.Data
{
    class SharedLoginFunctions
    {
        /// <summary>
        /// Returns true only when at least one subscription is stored, and only in that case clears
        /// the stored card, customer ID and payment rates.
        /// </summary>
        public static Boolean SetSubscriptionValues()
        {
            if (SharedUtilityFunctions.gSubscriptions != null && SharedUtilityFunctions.gSubscriptions.Count > 0)
            {
                // Set the Default Values..
                SharedUtilityFunctions.gStripeCardInfo = null;
                SharedUtilityFunctions.gStripeCustId = null;
                SharedUtilityFunctions.gObjectPaymentRates = null;
                return true;
            }
            else
            {
                return false;
            }
        }

        public static void SetDefaultValues(UserModel userModel)
        {
            // Get from Model and Save Locally Globally..
            SharedUtilityFunctions.gSubscriptions = userModel.subscriptions;

            // A new list on each call keeps a previous user's privileges from carrying over; main
            // and sub privileges are merged into one list, main ones first.
            SharedUtilityFunctions.gAssignedPrivileges = new List<KeyValuePair>();
            if (userModel.assignedPrivileges != null)
            {
                SharedUtilityFunctions.gAssignedPrivileges.AddRange(userModel.assignedPrivileges);
            }
            if (userModel.assignedSubPrivileges != null)
            {
                SharedUtilityFunctions.gAssignedPrivileges.AddRange(userModel.assignedSubPrivileges);
            }

            SharedUtilityFunctions.currentUser = userModel.user;
            SharedUtilityFunctions.gVehicle_id = 0;
            SharedUtilityFunctions.current_view = "dashboard";

            // Get Vehicles Count..
            SharedUtilityFunctions.gVTCount = SharedUtilityFunctions.currentUser.vtCount;
            // When the model carries no token, the previous pvtToken is kept.
            if (userModel.pvtToken != null)
            {
                SharedUtilityFunctions.pvtToken = userModel.pvtToken;
            }

            // Get User Currency..
            getUserCurrency();

            // Update Push Notification Key..
            updatePushNotificationKey();

            // serviceType is fixed to "vehicle", so the plan check below always runs: vtplanCd 2
            // gives Lite, 3 gives Pro, 8 gives Pro-B, and any other code leaves Free.
            string serviceType = "vehicle";
            string pname = "Free";

            if (serviceType == "vehicle")
            {
                if (SharedUtilityFunctions.currentUser.vtplanCd == 2)
                {
                    pname = "Lite";
                }
                else if (SharedUtilityFunctions.currentUser.vtplanCd == 3)
                {
                    pname = "Pro";
                }
                else if (SharedUtilityFunctions.currentUser.vtplanCd == 8)
                {
                    pname = "Pro-B";
                }
            }
            SharedUtilityFunctions.pname = pname;
        }

        /// <summary>
        /// As an async void method it cannot be awaited, and its exceptions never reach the caller;
        /// a null gPushKey makes the check throw, which is caught and logged.
        /// </summary>
        public static async void updatePushNotificationKey()
        {
            try
            {
                if (!SharedUtilityFunctions.gPushKey.Equals(""))
                {
                    await new UserController().updatePushNotificationKey();
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("Exception occurred: " + e);
            }
        }


        /// <summary>
        /// Prefers the currency symbol. When the symbol is blank, a non-empty currency code is used
        /// instead, and when both are empty "$" is used; for example, symbol " " and code "EUR"
        /// give gCurrency "EUR".
        /// </summary>
        private static async void getUserCurrency()
        {
            try
            {
                Currency userCurrency = await new UserController().getUserCurrency();
                // A null currency leaves gCurrency unchanged.
                if (userCurrency != null)
                {
                    SharedUtilityFunctions.gCurrency = userCurrency.currencySymbol;
                    if (SharedUtilityFunctions.gCurrency.Trim() == "")
                    {
                        if (userCurrency.currencyCode != "")
                        {
                            SharedUtilityFunctions.gCurrency = userCurrency.currencyCode;
                            return;
                        }
                        if (userCurrency.currencyCode == "INR")
                        {
                            SharedUtilityFunctions.gCurrency = userCurrency.currencyCode;
                            return;
                        }
                        SharedUtilityFunctions.gCurrency = "$";
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("Exception occurred: " + e);
            }
        }

        /// <summary>
        /// Delegates to AVLViewAPI; as an async void method it returns to the caller at its first
        /// incomplete await, so removal may still be pending when the caller continues.
        /// </summary>
        public static async void removePushNotificationKey()
        {
            try
            {
                await AVLViewAPI.removePushNotificationKey();
            }
            catch (Exception e)
            {
                Console.WriteLine("Exception occurred: " + e);
            }
        }

    }
}
