/*
 * Starts the voicemail app. Only the first instance goes on; it sets logging, loads the duration
 * cache and runs the CallListWide3 form, telling the form whether it was launched with the SMS
 * argument. Exceptions that escape Application.Run pick the outcome. A non-provisioned phone
 * clears stored message data and offers self-provisioning, and a required upgrade opens the
 * upgrade URL. Load cancels and password updates end quietly, while IO and other errors show a
 * dialog. Whenever the form was created, it is disposed on the way out.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.IO;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

using VVM.Classes;
using Dalradex.PIM.VVM.Mobile.ClientInterface;
using WM = Microsoft.WindowsMobile.Telephony;
using Microsoft.WindowsMobile.Status;

namespace VVM
{
    static class Program
    {
        const string appName = "Visual_Voicemail";

        static void Main(string[] args)
        {
            // A second launch leaves here at once, before logging, the cache or any registry state
            // is touched.
            AppExecutionManager instance = new AppExecutionManager(appName);
            if (!instance.IsFirstInstance)
            {
                Application.Exit();
                return;
            }

            Logger.Enabled = DebugState.EnableLogging;
            CallListWide3 callListWide = null;
            // True only when at least one argument is present and the first equals
            // SmsUtil.SmsCommandLineArg; any later arguments are ignored.
            bool originatedFromIPComm = (args.Length > 0 && (args[0] == SmsUtil.SmsCommandLineArg));
            // As on the phone, exceptions from Load, dialogs and handlers leave Application.Run for
            // the catches below (Mono ignores SetUnhandledExceptionMode, so they are thrown on).
            Application.ThreadException += (sender, e) => { throw e.Exception; };
            try
            {
                DurationCache.Load();
                callListWide = new CallListWide3(originatedFromIPComm);
                Application.Run(callListWide);
                // Runs only when Run returns normally, so durations are not saved on any exception
                // path.
                DurationCache.Save();
            }
            catch (VVM.Exceptions.NonProvisionedPhoneException exception)
            {                
                // A stored message count means the app had run while provisioned. Its counts,
                // message files and XML file are removed best-effort, and failures are swallowed
                // so the provisioning prompt still appears.
                if (RegistryStore.MessageCountExists()) //VVM running when device is de-provisioned
                {
                    try
                    {
                        RegistryStore.DeleteMessageCount();
                        MessageFileManager.DeleteAllFiles();
                        VoiceMailController.DeleteXmlFile();
                    }
                    catch
                    {
                    }                    
                }

                DialogResult ret = DialogHelper.ShowYesNo(Properties.Resources.MessageNotProvisioned);
                if (ret == DialogResult.Yes)
                {
                    try
                    {
                        Logger.WriteLine("Start Self Provision -- Prod Build");
                        string deviceMIN;
                        // The MIN from UserState is used when it has at least 10 characters;
                        // otherwise it comes from DeviceManager.
                        if (UserState.Current != null)
                        {
                            deviceMIN = UserState.Current.MobileDeviceMIN;
                            if (string.IsNullOrEmpty(deviceMIN) || deviceMIN.Length < 10)
                            {
                                deviceMIN = DeviceManager.GetDeviceMIN();
                            }
                            else
                            {
                                Logger.WriteLine("Get device min from userstate current" + deviceMIN);
                            }
                        }
                        else
                        {
                            deviceMIN = DeviceManager.GetDeviceMIN();
                        }
                       
                        string provisionURL = exception.ProvisioningUrlBase;

                        // The MIN must be exactly 10 characters. An 11-character UserState MIN
                        // passes the check above but fails here, so Main shows the no-MIN error
                        // and returns.
                        if (string.IsNullOrEmpty(deviceMIN) || deviceMIN.Length != 10)
                        {
                            Logger.WriteLine("Self Provision: cannot retrive device MIN");
                            DialogHelper.ShowErrorMessage(Properties.Resources.MessageNoDeviceMIN);
                            return;
                        }
                        else
                        {
                            Logger.WriteLine("provisionURL:" + provisionURL);
                            Logger.WriteLine("deviceMIN:" + deviceMIN);
                            // Both values are stored unencrypted before self-provisioning is
                            // launched.
                            RegistryStore.SetProvisionURL(provisionURL);
                            RegistryStore.SetDeviceMIN(deviceMIN);

                            Logger.WriteLine("Before launch PIE: Ok");

                            DeviceUtils.LaunchVVMSelfProvision();

                            Logger.WriteLine("After launch PIE: Ok");
                        }

                    }
                    catch (Exception selfProvisionException)
                    {
                        // Provisioning failures are only logged; Main then ends without a dialog.
                        Logger.WriteLine("Start Self Provision Excception");
                        Logger.WriteLine("Excception Message" + selfProvisionException.Message);
                        Logger.WriteLine("Excception Trace" + selfProvisionException.StackTrace);
                    }
                }

            }
            catch (VVM.Exceptions.RequiredUpgradeException)
            {
                DialogHelper.ShowUpgradeMessage();               
                // Shown first, then the upgrade URL is opened through the shell.
                Shell.LaunchApp(DebugState.UpgradeUrl);
            }
            catch (VVM.Exceptions.LoadCancelException)
            {                
            }
            catch (VVM.Exceptions.MailBoxPasswordUpdatedException mbpe)
            {
                Logger.WriteLine("MailBoxPasswordUpdatedException:" + mbpe.Message);                
            }
            catch (System.IO.IOException)
            {
                // Because this catch precedes the general one, IO failures show a fixed resource
                // message instead of the exception text.
                DialogHelper.ShowErrorMessage(Properties.Resources.MessageVVMListIO);
            }
            catch (Exception gene)
            {
                Logger.WriteLine("General Exception:" + gene.Message);
                // Any other exception shows its raw message to the user.
                DialogHelper.ShowErrorMessage(gene.Message);

            }
            finally
            {
                // Still null if the failure came from DurationCache.Load or the form's
                // constructor.
                if (callListWide != null)
                {
                    callListWide.Dispose();
                }

            }
        }
    }
}
