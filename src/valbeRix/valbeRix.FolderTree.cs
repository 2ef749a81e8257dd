/*
 * Builds a Windows Forms tree of mailbox folders by scanning a directory on disk. AddRootFolder
 * registers the root node, adds the root's qualifying files, then hands off to
 * PopulateFolderTreeView, which recurses through subdirectories adding one node per folder and per
 * file that IsMailboxFile accepts. Every node it creates is also recorded in the shared folderList
 * with a type, and tree changes go through folderTree.Invoke when the caller is off the UI thread.
 * AddFolderPath builds nodes from a delimited path and tags them with GetFolderType,
 * IsSpecialFolderName is a substring test against fixed names, and ApplyLicense feeds a decoded
 * string to Aspose.Email.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Microsoft.Exchange.WebServices.Data;
using MarkupConverter;
using Aspose.Email;
using Aspose.Email.Mapi;

namespace valbeRix
{
    public partial class valbeRix : Form
    {
        //Populate MBOX folder tree
        private void AddRootFolder(string arg, TreeNode node)
        {
            try
            {
                // The root is registered in folderList before recursion, so it precedes all of its
                // descendants in the list; its own mailbox files follow it, then its subfolders.
                clsFolderList objFolderList = new clsFolderList();
                // The root entry gets no type, unlike subfolder entries ("folder") and file
                // entries ("file").
                objFolderList.TreeNode = node;
                folderList.Add(objFolderList);
                // Only the root's own files are listed here, and each one is opened and read by
                // IsMailboxFile until a line starting with "From" is found or the file ends.
                foreach (FileInfo fileL in new DirectoryInfo(arg).GetFiles())
                {
                    if (IsMailboxFile(fileL.FullName))
                    {
                        AddMailboxFileNode(node, fileL.Name);
                    }
                }
                // Runs after the root's files are added, so at each level the file nodes come
                // before the subfolder nodes.
                PopulateFolderTreeView(arg, node);

                //Set focus to the first Folder
                if (folderTree.InvokeRequired)
                    folderTree.Invoke((MethodInvoker)delegate { node.Expand(); folderTree.SelectedNode = node; });
                else
                {
                    // A null node is not expanded or selected. Any exception from the scan is
                    // shown to the user.
                    if (node != null)
                    {
                        node.Expand();
                        folderTree.SelectedNode = node;
                    }
                }
            }
            catch (Exception ex) { MessageBox.Show(ex.Message); }
        }

        /// Recursive method implementation that populates the treeview of the available folders  
        /// in detailed mode
        public void PopulateFolderTreeView(string directoryValue, TreeNode parentNode)
        {
            try
            {
                // Only immediate subdirectories are returned here, and depth comes from the
                // recursive call below. Files are scanned inside each subdirectory; those of the
                // directory passed to the top-level call are added by AddRootFolder.
                string[] directoryArray = Directory.GetDirectories(directoryValue);

                // An empty directory adds nothing; its own node was already attached by the
                // caller.
                if (directoryArray.Length != 0)
                {
                    // Add Directories
                    foreach (string directory in directoryArray)
                    {
                        try
                        {
                            // Takes the text after the last backslash, so "C:\Mail\Archive" gives
                            // "Archive". With no backslash, LastIndexOf returns -1 and the call
                            // becomes Substring(0, Length), keeping the whole string.
                            string directoryName = directory.Substring(directory.LastIndexOf('\\') + 1, directory.Length - directory.LastIndexOf('\\') - 1);

                            // Folder nodes use image 0 for every state, while file nodes use image
                            // 14.
                            TreeNode myNode = new TreeNode(directoryName);
                            myNode.ImageIndex = 0;
                            myNode.StateImageIndex = 0;
                            myNode.SelectedImageIndex = 0;
                            // The folder is registered before its files and subfolders, so
                            // folderList entries follow a depth-first, parent-before-children
                            // order.
                            clsFolderList objFolderList = new clsFolderList();
                            objFolderList.TreeNode = myNode;
                            objFolderList.type = "folder";
                            folderList.Add(objFolderList);

                            // The folder node is attached to its parent before its children are
                            // added, so later additions under myNode touch a node that is already
                            // in the control.
                            if (this.folderTree.InvokeRequired)
                                this.folderTree.Invoke((MethodInvoker)delegate { parentNode.Nodes.Add(myNode); });
                            else parentNode.Nodes.Add(myNode);

                            // GetFiles can throw UnauthorizedAccessException, which the catch
                            // below turns into an "Access Denied" node.
                            DirectoryInfo dirInfo = new DirectoryInfo(directory);

                            // get all MBOX files in the folder Directory
                            foreach (FileInfo fileL in dirInfo.GetFiles())
                            {
                                //Add MBOX Files to Node
                                if (IsMailboxFile(fileL.FullName))
                                {
                                    AddMailboxFileNode(myNode, fileL.Name);
                                }
                            };

                            // Any exception other than UnauthorizedAccessException from a deeper
                            // level is shown here and the loop moves on to the next sibling.
                            // Access errors are already handled inside the nested call.
                            try
                            {
                                PopulateFolderTreeView(directory, myNode);
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show(ex.Message);
                            }
                        }
                        catch (System.UnauthorizedAccessException UAEx)
                        {
                            // Adds an "Access Denied" text node beside this folder under
                            // parentNode. A folder node and folderList entry created before the
                            // failure stay in place.
                            if (this.folderTree.InvokeRequired)
                                this.folderTree.Invoke((MethodInvoker)delegate { parentNode.Nodes.Add("Access Denied"); });
                            else parentNode.Nodes.Add("Access Denied");
                        }
                    };
                }
            }
            catch (System.UnauthorizedAccessException UAEx)
            {
                // Reached when this directory cannot be listed at all, so the marker goes under
                // parentNode, the node that stands for the directory. Any other exception type
                // leaves this method and is caught by the caller's handler.
                if (this.folderTree.InvokeRequired)
                    this.folderTree.Invoke((MethodInvoker)delegate { parentNode.Nodes.Add("Access Denied"); });
                else parentNode.Nodes.Add("Access Denied");
            }
        }

        // Adds a mailbox file's node under parentNode, through Invoke from a worker thread, and
        // registers it in folderList as a "file".
        private void AddMailboxFileNode(TreeNode parentNode, string fileName)
        {
            // The folderList.Add call is inside the delegate, so when a worker thread calls this
            // method the file entries are added on the UI thread while folder entries are added on
            // the calling thread.
            MethodInvoker addFile = delegate
            {
                clsFolderList objFolderList = new clsFolderList();
                // The file name serves as both the node key and its text, so a later Nodes.Find on
                // that name locates the node. Image 14 is used for both normal and selected state.
                objFolderList.TreeNode = parentNode.Nodes.Add(fileName, fileName, 14, 14);
                objFolderList.type = "file";
                folderList.Add(objFolderList);
            };
            if (this.folderTree.InvokeRequired)
                this.folderTree.Invoke(addFile);
            else addFile();
        }

        // Valid MBOX file check
        private bool IsMailboxFile(string FilePath)
        {
            try
            {
                // File.OpenText reads the file as UTF-8 text.
                using (System.IO.StreamReader mboxFile = System.IO.File.OpenText(FilePath))
                {
                    if (mboxFile != null)
                    {
                        while (!mboxFile.EndOfStream)
                        {
                            string l = mboxFile.ReadLine();

                            // Any line in the file qualifies, not only the first, and only the
                            // first four characters are compared. For example, "From sender Mon"
                            // passes, and so does a header line "From: x", but a line holding just
                            // "From" does not.
                            if (l.Length > 4 && l.Substring(0, 4) == "From")
                            {
                                mboxFile.Close();
                                return true;
                            }
                        }
                        // Reached when no line qualifies, which includes an empty file.
                        return false;
                    }
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Any open or read error, such as a missing, locked or unreadable file, counts as
                // "not a mailbox", so that file is left out of the tree without a message.
                return false;
            }
        }


        /// <summary>
        /// Lower-cases both the input and each candidate before Contains, so the test is
        /// case-insensitive. For example, "C:\Data\THUNDERBIRD\Profiles" returns true. Every match
        /// yields true, so the order of the checks never changes the result, and an input matching
        /// none returns false.
        /// </summary>
        private bool IsSpecialFolderName(string type)
        {
            bool bool_retn = false;
            if (type.ToLower().Contains("gmail".ToLower()))
            {
                bool_retn = true;
            }
            else if (type.ToLower().Contains(".mozeilla.".ToLower())) //Thunderbird
            {
                bool_retn = true;
            }
            else if (type.ToLower().Contains(".mozillaicedove.".ToLower())) //Thunderbird
            {
                bool_retn = true;
            }
            else if (type.ToLower().Contains("Thunderbirdbeta".ToLower())) //Thunderbird
            {
                bool_retn = true;
            }
            else if (type.ToLower().Contains("Thunderbirdesrnightly".ToLower())) //Thunderbird
            {
                bool_retn = true;
            }
            else if (type.ToLower().Contains("Thunderbirdesr".ToLower())) //Thunderbird
            {
                bool_retn = true;
            }
            else if (type.ToLower().Contains("Thunderbirdlibrewolf".ToLower())) //Thunderbird
            {
                bool_retn = true;
            }
            else if (type.ToLower().Contains("Thunderbirdsnap".ToLower())) //Thunderbird
            {
                bool_retn = true;
            }
            else if (type.ToLower().Contains("Foxmail".ToLower())) //Foxmail
            {
                bool_retn = true;
            }
            else if (type.ToLower().Contains("com.foxmail".ToLower())) //Foxmail
            {
                bool_retn = true;
            }
            else if (type.ToLower().Contains("Maildir".ToLower())) //Maildir
            {
                bool_retn = true;
            }
            else if (type.ToLower().Contains("com.thunderbird".ToLower())) //Thunderbird
            {
                bool_retn = true;
            }
            else if (type.ToLower().Contains("Thunderbird".ToLower())) //Thunderbird
            {
                bool_retn = true;
            }
            else if (type.ToLower().Contains("SeaMonkey".ToLower())) //SeaMonkey
            {
                bool_retn = true;
            }
            else if (type.ToLower().Contains("Mail.RU-agent".ToLower())) //Mail.Ru Agent
            {
                bool_retn = true;
            }
            else if (type.ToLower().Contains("Mail.Ru".ToLower())) //Mail.Ru Agent
            {
                bool_retn = true;
            }
            else if (type.ToLower().Contains("opera".ToLower())) //Opera
            {
                bool_retn = true;
            }
            else if (type.ToLower().Contains("AlpineCachecur".ToLower())) //AlpineCachecur
            {
                bool_retn = true;
            }
            else if (type.ToLower().Contains("AlpinePine".ToLower())) //AlpinePine
            {
                bool_retn = true;
            }
            else if (type.ToLower().Contains("Icedove".ToLower())) //Icedove
            {
                bool_retn = true;
            }
            else if (type.ToLower().Contains("Zimbra".ToLower())) //Zimbra
            {
                bool_retn = true;
            }
            else if (type.ToLower().Contains("ClawsMailGnome".ToLower())) //ClawsMailGnome
            {
                bool_retn = true;
            }
            else if (type.ToLower().Contains("Spicebirdbeta".ToLower())) //Spicebirdbeta
            {
                bool_retn = true;
            }
            else if (type.ToLower().Contains("evolution".ToLower())) //evolution
            {
                bool_retn = true;
            }
            else if (type.ToLower().Contains("FireTray".ToLower())) //FireTray
            {
                bool_retn = true;
            }
            else if (type.ToLower().Contains("ShadowPuTTy".ToLower())) //ShadowPuTTy
            {
                bool_retn = true;
            }
            else if (type.ToLower().Contains("Cyberduck".ToLower())) //Cyberduck
            {
                bool_retn = true;
            }
            else if (type.ToLower().Contains("OlelookNew".ToLower())) //OlelookNew
            {
                bool_retn = true;
            }
            else if (type.ToLower().Contains("Nylas".ToLower())) //Nylas
            {
                bool_retn = true;
            }
            else if (type.ToLower().Contains("MailMate".ToLower())) //MailMate
            {
                bool_retn = true;
            }
            else if (type.ToLower().Contains("com.apple.mail".ToLower())) //Apple
            {
                bool_retn = true;
            }
            else if (type.ToLower().Contains("Applicationflashfxp".ToLower()))
            {
                bool_retn = true;
            }
            else if (type.ToLower().Contains("Applicationflashfxp".ToLower()))
            {
                bool_retn = true;
            }
            return bool_retn;
        }

        /// <summary>
        /// Walks a path such as "INBOX/Work/Projects" with spliter '/' one segment at a time, using
        /// the cumulative prefixes "INBOX/", "INBOX/Work/" and "INBOX/Work/Projects/" as node keys.
        /// An existing node is reused, and a missing one is created under the node found or created
        /// for the previous segment. The method returns the deepest node. objFoldernewList only
        /// receives the node and type of newly created nodes, so it is left unchanged if the whole
        /// path already exists.
        /// </summary>
        private TreeNode AddFolderPath(TreeNode pathRoot, string nodePath, char spliter, clsFolderList objFoldernewList)
        {
            TreeNode nodeFind = null;

            //Split node string
            string[] nodeArr = nodePath.Split(spliter);

            int imgIndx = 0;
            string nodeParent = string.Empty;

            foreach (string node in nodeArr)
            {
                // Every key ends with the separator, and an empty nodePath gives one empty segment
                // whose key is the separator alone.
                nodeParent = nodeParent + node + spliter;

                //Find node
                TreeNode[] nodechild = pathRoot.Nodes.Find(nodeParent, true);

                // If Node not found 
                if (nodechild.Length == 0)
                {
                    // These comparisons only pick the icon and are exact and case-sensitive, so
                    // "sent" gets 3 while "Sent" gets 8. Names that merely contain "Sent", such as
                    // "Sent Items", fall through to the Collected/Sent/Browser branch and get 7.
                    if (node == "rootsent")
                    {
                        imgIndx = 0;
                    }
                    else if (node == "rootinbox")
                    {
                        imgIndx = 5;
                    }
                    else if (node == "rootbased_on_misc_categories")
                    {
                        imgIndx = 12;
                    }
                    else if (node == "sent")
                    {
                        imgIndx = 3;
                    }
                    else if (node == "Sent")
                    {
                        imgIndx = 8;
                    }
                    else if (node == "INBOX")
                    {
                        imgIndx = 2;
                    }
                    else if (node == "notes")
                    {
                        imgIndx = 10;
                    }
                    else if (node == "drafts")
                    {
                        imgIndx = 6;
                    }
                    else if (node == "Drafts")
                    {
                        imgIndx = 4;
                    }
                    else if (node == "outbox")
                    {
                        imgIndx = 3;
                    }
                    else if (node == "archived")
                    {
                        imgIndx = 0;
                    }
                    else if (node == "trashdeleted-items")
                    {
                        imgIndx = 3;
                    }
                    else if (node == "Collected" || node.Contains("Sent") || node.Contains("Browser"))
                    {
                        imgIndx = 7;
                    }
                    else
                    {
                        imgIndx = 0;
                    }

                    // Invoke blocks until the delegate returns, so the nodeFind it assigns is
                    // visible to the next segment of the loop.
                    if (folderTree.InvokeRequired)
                        folderTree.Invoke((MethodInvoker)delegate
                        {
                            // A null nodeFind means no earlier segment was found or created, so
                            // the node goes directly under pathRoot.
                            if (nodeFind == null)
                            {
                                nodeFind = pathRoot.Nodes.Add(nodeParent, node, imgIndx, imgIndx);
                                objFoldernewList.TreeNode = nodeFind;
                                objFoldernewList.type = GetFolderType(node);
                            }
                            else
                            {
                                nodeFind = nodeFind.Nodes.Add(nodeParent, node, imgIndx, imgIndx);
                                objFoldernewList.TreeNode = nodeFind;
                                objFoldernewList.type = GetFolderType(node);
                            }

                        });
                    else
                    {
                        if (nodeFind == null)
                        {
                            nodeFind = pathRoot.Nodes.Add(nodeParent, node, imgIndx, imgIndx);
                            objFoldernewList.TreeNode = nodeFind;
                            objFoldernewList.type = GetFolderType(node);
                        }
                        else
                        {
                            nodeFind = nodeFind.Nodes.Add(nodeParent, node, imgIndx, imgIndx);
                            objFoldernewList.TreeNode = nodeFind;
                            objFoldernewList.type = GetFolderType(node);
                        }
                    }
                }
                else
                {
                    // Only the first match is used if several nodes share the key.
                    nodeFind = nodechild[0];
                }
            }
            return nodeFind;
        }

        /// <summary>
        /// Exact names are tested first, then substring rules, and the first match wins. For
        /// example, "Sent Items" hits the exact test on the second branch and yields "Inbox" before
        /// the "Sent" substring rule is reached. "Sent Drafts" yields "Drafts" because the Drafts
        /// branch comes before the Sent one, "Old Trash" yields "deletedemails", and any unmatched
        /// name defaults to "Inbox".
        /// </summary>
        string GetFolderType(string folderName)
        {
            string retFolder = "Inbox";

            if (folderName == "rootinbox" || folderName == "customer-lists") retFolder = "Inbox";
            else if (folderName == "rootbased_on_misc_categories" || folderName == "Sent Items") retFolder = "Inbox";
            else if (folderName == "sent") retFolder = "Inbox";
            else if (folderName == "Sent") retFolder = "Inbox";
            else if (folderName == "INBOX") retFolder = "Inbox";
            else if (folderName == "notes") retFolder = "notes";
            else if (folderName == "drafts") retFolder = "Inbox";
            else if (folderName == "Drafts" || folderName == "г┤п╫п╫п╬п╓п╦п╨п╦" || folderName.Contains("Drafts") || folderName.Contains("drafts")) retFolder = "Drafts";
            else if (folderName == "outbox" || folderName.Contains("outbox")) retFolder = "outbox";
            else if (folderName == "Deleted" || folderName.Contains("deletedemails") || folderName.Contains("Trash")) retFolder = "deletedemails";
            else if (folderName == "Collected" || folderName.Contains("Sent") || folderName.Contains("Browser")) retFolder = "Sent";
            else retFolder = "Inbox";
            // The result is what AddFolderPath stores as the type on the folderList entry.
            return retFolder;
        }

        /// <summary>
        /// Passes the stored string through DecryptString and then DecompressBase64, and hands the
        /// UTF-8 bytes of the result to SetLicense as a stream. Any exception in these steps is
        /// swallowed, so a failure leaves no license applied by this call and shows no message.
        /// </summary>
        private void ApplyLicense()
        {
            try
            {
                string Dec = "YOUR_ASPOSE_EMAIL_LICENSE";
                Aspose.Email.License lic = new Aspose.Email.License();
                Dec = DecryptString(Dec);
                string key = DecompressBase64(Dec);
                // A MemoryStream built from a byte array starts at position 0, which is the
                // position the Seek call also sets before SetLicense reads it.
                Stream fs = new MemoryStream(Encoding.UTF8.GetBytes(key));
                fs.Seek(0, SeekOrigin.Begin);
                lic.SetLicense(fs);
                fs.Close();
            }
            catch
            {

            }
        }

    }
}
