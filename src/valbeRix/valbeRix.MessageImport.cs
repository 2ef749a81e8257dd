using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using Aspose.Email;
using Aspose.Email.Mapi;
using Aspose.Email.Storage.Mbox;

namespace valbeRix
{
	public partial class valbeRix                         : Form
	{
		#region Common Function

		/// <summary>
		/// Type rules are checked in order and the first match wins, so subject keywords such as
		/// "Confirmed" or "Cancel" can classify an item whose type string matches nothing earlier.
		/// Unknown types give 0.
		/// </summary>
		private int GetFileTypeCode(string szType, string szSubject)
		{
			int nMenu = 0;
			if (szType == ".msg" || szType == "Outlook Message")
			{
				nMenu = 5;
			}
			else if (szType == "Microsoft Office Outlook.Post" || szType == "IPM.Post")
			{
				nMenu = 12;
			}
			else if (szSubject.ToLower() == "contact")
			{
				nMenu = 14;
			}
			else if (szType == "Microsoft Office Outlook.Note")
			{
				nMenu = 3;
			}
			else if (szType == "Microsoft Schedule.MtgResp.Pos")
			{
				nMenu = 8;
			}
			else if (szType == "IWC.PerfForms")
			{
				nMenu = 2;
			}
			else if (szType == "Microsoft Schedule.MtgResp.Neg")
			{
				nMenu = 10;
			}
			else if (szType == "IPM.Schedule.Meeting.Request")
			{
				nMenu = 6;
			}
			else if (szType == "Microsoft Office Outlook.Mail.ConfNot.Received" || szSubject.Contains("Confirmed") || szSubject.Contains("confirmed"))
			{
				nMenu = 4;
			}
			else if (szType == "Microsoft Office Outlook.Mail.ConfNot.Failed" || szSubject.Contains("Failure") || szSubject.Contains("failed"))
			{
				nMenu = 3;
			}
			else if (szType == "IPM.Appointment" || szSubject.Contains("Cancel") || szSubject.Contains("cancel"))
			{
				nMenu = 9;
			}
			else if (szType == "Microsoft Schedule.MtgResp.Tent" || szSubject.Contains("Tentative") || szSubject.Contains("tentative"))
			{
				nMenu = 7;
			}
			else if (szType == "IPM.StickyNote")
			{
				nMenu = 0; //StickyNote
			}
			else if (szType == "IPM.Activity" || szType == "IPM.Journal" || szType == "Microsoft Office Outlook.Journal" || szSubject.Contains("Journal") || szSubject.Contains("journal"))
			{
				nMenu = 13; // Journal
			}
            else if (szType == "IPM.Task")
			{
				nMenu = 0; // Task
			}
            else if (szType == "IPM.Microsoft.WunderBar.Link")
			{
				nMenu = 0; // Favorites
			}
            else if (szType == "IPM.Conflict.Message")
			{
				nMenu = 0; // Conflicts
			}
			else
			{
				nMenu = 0;
			}
 			return nMenu;
		}

		private string ConvertRtfToHtml(string strRTF)
		{
			MethodInvoker mi = null;
			MessageBodyContext param = new MessageBodyContext();
			param.BodyRtf = strRTF;
			param.BodyHtml = "";
			try
			{
				mi = null;
				BodyConvertContext obj = new BodyConvertContext();
				obj.Context = param;
				// set a instance of MarkupConverter.
			    obj.Converter = new MarkupConverter.MarkupConverter();
                // When called off the UI thread, conversion is run on the browser's thread;
                // otherwise it runs directly. On failure the message is shown and an empty string
                // is returned.
                if (htmlBrowser.InvokeRequired)
				{
					WebBrowser wbcontext = htmlBrowser;
					if (mi == null)
					{
						mi = new MethodInvoker(obj.ConvertBodyToHtml);
					}
					wbcontext.Invoke(mi);
				}
				else
				{
					param.BodyHtml = obj.Converter.ConvertRtfToHtml(param.BodyRtf);
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, product.pd_title);
			}
			return param.BodyHtml; 
		}

		/// <summary>
		/// Checks run in order, so a text holding both "failed" and "Tentative" is "DECLINED".
		/// Matching is case-sensitive apart from the listed lower-case forms.
		/// </summary>
		private string GetContentCategory(string strMessageType)
		{
			string strMenu = "OTHERS";
			if (strMessageType.Contains("Failure") || strMessageType.Contains("failed"))
			{
				strMenu = "DECLINED";
			}
			else if (strMessageType.Contains("Tentative") || strMessageType.Contains("tentative"))
			{
				strMenu = "TENTATIVES";
			}
			else if (strMessageType.Contains("Confirmed") || strMessageType.Contains("confirmed"))
			{
				strMenu = "ACCEPTED";
			}
			else if (strMessageType.Contains("Newsgroup") || strMessageType.Contains("newsgroup"))
			{
				strMenu = "NEWSGROUPS";
			}
			else if (strMessageType.Contains("Journal") || strMessageType.Contains("journal") || strMessageType.Contains("Activity") || strMessageType.Contains("activity"))
			{
				strMenu = "JOURNAL";
			}
			else if (strMessageType.Contains("Cancel") || strMessageType.Contains("cancel"))
			{
				strMenu = "CALENDAR";
			}
			else
			{
				strMenu = "OTHERS";
			}
			return strMenu;        
		}

		private static void CleanText(ref string szBody, List<string> _tempStrings, string _imgSource, string _imgExtenstion)
		{
			try
			{
				if (!string.IsNullOrEmpty(szBody))
				{
					// Control characters, slashes and parentheses all become spaces, so text
					// length is kept until the final Trim removes the padding at both ends.
					szBody = szBody.Replace("\b", " ").Replace("\0", " ").Replace("\t", " ").Replace("\r", " ").Replace("\a", " ").Replace("\v", " ").Replace("\x0002", " ").Replace("/", " ").Replace("\x0003", " ").Replace("(", " ").Replace(")", " ").Replace("\x0014", " ").Replace("\x001B", " ").Replace("\x0010", " ").Replace("\x0012", " ").Replace("\x0015", " ").Replace("\x0019", " ").Replace("\x0004", " ").Replace("\x0011", " ").Replace("\x0016", " ").Replace("\x000F", " ").Replace("\x0019", " ").Replace("\x000E", " ").Replace("\x0012", " ").Replace("\x0013", " ");
					if (_tempStrings.Count > 0)
					{
						// Every entry of _tempStrings is substituted except those equal to
						// _imgExtenstion or "display:none;".
						for (int cnt = 0; cnt < _tempStrings.Count; cnt += 1)
						{
							try
							{
								if (_tempStrings[cnt] != _imgExtenstion && _tempStrings[cnt] != "display:none;")
								{
									szBody = szBody.Replace(_tempStrings[cnt], _imgSource);
								}
							}
							catch
							{
							}
						}
					}
					szBody = szBody.Trim();
				}
			}
			catch
			{

			}

		}

		private static string StripRichTextIfNeeded(string rtf)
		{
			try
			{
				// Both an escaped "\rtf" and one whose backslash-r became a carriage return are
				// recognised; any exception yields an empty string.
				if (rtf.ToLower().Contains("{\\rtf") || rtf.ToLower().Contains("{\rtf"))
				{
					return RichTextStripper.StripRichTextFormat(rtf);
				}
				else
				{
					return rtf;
				}				
			}
			catch
			{
				return "";
			}
		}

		public string GetLastPathSegment(string path)
		{
			// Both separators are split on and empty parts dropped, so "C:\a\b\" gives "b"; a path
			// with no segments gives null.
			return path.Split(new string[] { "\\", "/" }, StringSplitOptions.RemoveEmptyEntries).LastOrDefault();
		}

		#endregion

		#region Export Function

		private void OnFolderTreeAfterSelect(object sender, TreeViewEventArgs e)
		{
			TreeNode treeNode = folderTree.SelectedNode;
			try
			{
				if (treeNode != null)
				{
					string pst_Path = "";
					selectedPath = "";
					pst_Path = treeNode.FullPath;
					selectedFolder = null;
					isFolderSelected = true;
					// A node whose full path is an existing file is taken as an mbox file; any
					// other node is matched as a folder by its TreeNode reference.
					if (File.Exists(pst_Path))
					{
						isFolderSelected = false;
					}

					bool bObfolder = false;
					try
					{
						// The first source file that holds a matching folder or mbox path wins;
						// currentSourceFilePath is left at the last file checked.
						foreach (sourceFileList sFList in sourceFiles)
						{
							if (!bObfolder)
							{
								currentSourceFilePath = sFList.FilePath;
								folderList = sFList.FolderList;
								if (folderList != null)
								{
									foreach (clsFolderList folder in folderList)
									{
										if (!bObfolder)
										{
											if (isFolderSelected)
											{
												if (folder.TreeNode != treeNode)
												{
													continue;
												}
												selectedFolder = folder;
												bObfolder = true;
												break;
											}
											foreach (string mbox in folder.MboxFileList)
											{
												if (pst_Path == mbox)
												{
                                                    selectedFolder     = folder;
                                                    currentMboxFilePath = mbox;
													bObfolder       = true;
													break;
												}
											}
										}
									}
									if (selectedFolder != null)
									{
										break;
									}
								}
							}
						}
					}
					catch
					{
					}
					if (selectedFolder != null)
					{
						// The list, header cache and message cache are reset before the worker
						// starts, so each selection shows only its own messages.
						messageList.ClearObjects();
						tempMessageHeaderList  = new List<clsMessageHeader>();
						mapiMessages        = new List<MapiMessage>();
						// Clearing the folder's header list here means a cancelled or failed
						// import leaves it holding whatever the worker stored at the end.
						selectedFolder.MessageHeaderList = null;
                        var objprogress = new ProgressWindow();
                        objprogress.Text = "eMail Details Preview : " + GetLastPathSegment(selectedFolder.FullPath);
						// The worker runs on a pool thread while ShowDialog blocks this handler
						// until the worker calls End on the progress window.
						ThreadPool.QueueUserWorkItem(ImportMessagesWorker, objprogress);
						objprogress.ShowDialog();
					}

				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message.ToString());
			}
		}
		
		// extraxt mail details & view
		private void ImportMessagesWorker(object state)
		{
			var callback = state as IProgressCallback;
			MethodInvoker obj = null;
			progressCallback = callback;
			MethodInvoker objLo = null;
			if (folderTree.InvokeRequired)
			{
				TreeView objq = folderTree;
				if (obj == null)
				{
					obj = new MethodInvoker(DisableFolderTree);
				}
				objq.Invoke(obj);
			}
			else
			{
				folderTree.Enabled = false;
			}
			// An abort requested before the worker starts skips the import but still re-enables
			// the tree and closes the window.
			if (!progressCallback.IsAborting)
			{
				ImportFolderMessages(selectedFolder);
			}
			if (folderTree.InvokeRequired)
			{
				TreeView objw = folderTree;
				if (objLo == null)
				{
					objLo = new MethodInvoker(EnableFolderTree);
				}
				objw.Invoke(objLo);
			}
			else
			{
				folderTree.Enabled = true;
			}
			progressCallback.End();
			progressCallback = null;
		}


		// get message details
		private void ImportFolderMessages(clsFolderList cFindMbox)
		{
			MboxrdStorageReader objMboxStorageReader = null;
			try
			{
				if (!progressCallback.IsAborting && cFindMbox != null)
				{
					MailMessage pMail;
					if (isFolderSelected)
					{
						if (cFindMbox.MimeFileList != null)
						{
							MethodInvoker objw1lp = null;
							MboxImportProgress param = new MboxImportProgress();
							param.Converter = this;
							param.MessageIndex = cFindMbox.MimeFileList.Count;
							if (folderTree.InvokeRequired)
							{
								TreeView objoop = folderTree;
								if (objw1lp == null)
								{
									objw1lp = new MethodInvoker(param.AdvanceProgress);
								}
								objoop.Invoke(objw1lp);
							}
							else
							{
								// The range is one larger than the file count, so the bar never
								// reaches its end before End is called.
								progressCallback.Begin(0, param.MessageIndex + 1);
							}
							if (param.MessageIndex > 0)
							{
								MimeImportCounter counter = new MimeImportCounter();
								counter.ProgressMax = 0;
								foreach (string strfl in cFindMbox.MimeFileList)
								{
									if (!progressCallback.IsAborting)
									{
										try
										{
											pMail = MailMessage.Load(strfl);
											if (pMail != null)
											{
												MethodInvoker objw1p     = null;
												MethodInvoker objw1p1    = null;

												MessageProgressContext msgContext   = new MessageProgressContext();
												msgContext.Context                  = counter;
												msgContext.ProgressContext          = param;
												msgContext.Message                  = MapiMessage.FromMailMessage(pMail);
												
												mapiMessages.Add(msgContext.Message);
												msgContext.Header        = new clsMessageHeader();

												if (msgContext.Message.Attachments.Count > 0)
												{
													// The attachment column holds one of two fixed flag
													// strings, chosen only by whether any attachment
													// exists.
													msgContext.Header.szATTSTAT = "0xa0090007";
												}
												else
												{
													msgContext.Header.szATTSTAT = "00000000";    
												}

												// szNo starts at 0, and progress is stepped to this
												// zero-based value against a maximum of count + 1.
												msgContext.Header.szNo           = counter.ProgressMax;
												msgContext.Header.cPath          = strfl;
												msgContext.Header.szDate         = msgContext.Message.DeliveryTime.ToString();
												msgContext.Header.szFrom         = msgContext.Message.SenderName;
												msgContext.Header.szTYPE         = msgContext.Message.MessageClass;
                                                
												// The address is appended only when it is non-empty
												// and does not contain "unknown" in any case, giving
												// "Name  -  address".
												if(msgContext.Message.SenderEmailAddress!="" && msgContext.Message.SenderEmailAddress != null && !msgContext.Message.SenderEmailAddress.ToLower().Contains("unknown"))
												{
													msgContext.Header.szFrom  = msgContext.Header.szFrom + "  -  " + msgContext.Message.SenderEmailAddress + "";
												}
												msgContext.Header.szSubject = msgContext.Message.Subject;
												if (messageList.InvokeRequired)
												{
													BrightIdeasSoftware.FastObjectListView objhu0 = messageList;
													if (objw1p == null)
													{
														objw1p = new MethodInvoker(msgContext.AddMessageToList);
													}
													objhu0.Invoke(objw1p);
												}
												else
												{
													messageList.AddObject(msgContext.Header);
												}
												tempMessageHeaderList.Add(msgContext.Header);
												try
												{
													if (!progressCallback.IsAborting)
													{
														if (folderTree.InvokeRequired)
														{
															TreeView objf0 = folderTree;
															if (objw1p1 == null)
															{
																objw1p1 = new MethodInvoker(msgContext.ReportMessageProgress);
															}
															objf0.Invoke(objw1p1);
														}
														else if(msgContext.Message.Subject != null)
														{
															progressCallback.StepTo(counter.ProgressMax);
															progressCallback.SetText("Total Records from  " + counter.ProgressMax + "/" + param.MessageIndex + " - " + msgContext.Message.Subject.ToString() + "");
														}
													}
													else
													{
														progressCallback.End();
													}
												}
												catch
												{

												}
											}
											// The counter advances even when Load returns null, so
											// szNo matches the position in MimeFileList rather
											// than the count of listed messages.
											counter.ProgressMax = counter.ProgressMax + 1;
										}
										catch
										{

										}
									}
								}
							}
						}
					}
					else
					{
						MethodInvoker objpoop1 = null;

						MboxImportContext mboxContext   = new MboxImportContext();
						mboxContext.Converter           = this;
						objMboxStorageReader            = new MboxrdStorageReader(currentMboxFilePath, true);
						mboxContext.MessageIndex        = objMboxStorageReader.GetTotalItemsCount();
						if (folderTree.InvokeRequired)
						{
							TreeView objopoo = folderTree;
							if (objpoop1 == null)
							{
								objpoop1 = new MethodInvoker(mboxContext.AdvanceProgressBar);
							}
							objopoo.Invoke(objpoop1);
						}
						else
						{
							// The range is one larger than the item count reported by the reader,
							// matching the MIME-file branch.
							progressCallback.Begin(0, mboxContext.MessageIndex + 1);
						}
						if (mboxContext.MessageIndex > 0)
						{
							HeaderMaxHolder holder   = new HeaderMaxHolder();
							holder.ProgressMax       = 0;
							MailMessage message = null;
							message = objMboxStorageReader.ReadNextMessage();
							while (message != null)
							{
								// An abort ends the read loop at once; the later check of
								// IsAborting in the same pass can then never be true.
								if (progressCallback.IsAborting)
								{
									break;
								}
								if (!progressCallback.IsAborting)
								{
									try
									{
										// The quoted part of the format string is copied
										// literally, so message 3 gives "3_emailAttachment_tmp"
										// and the file becomes "3_emailAttachment_tmp.eml" in
										// outputFolder; a later mbox read writes over the files of
										// an earlier one.
										string TempEmailFileName = holder.ProgressMax.ToString("0'_emailAttachment_tmp'");
										// Each mbox message is saved to disk and loaded again so
										// that the list entry's cPath points to a real .eml file,
										// the same as a MIME-file entry.
										string TempEmailFilePath = Path.Combine(outputFolder, TempEmailFileName + ".eml");
										message.Save(TempEmailFilePath);
										if (File.Exists(TempEmailFilePath))
										{
											pMail = MailMessage.Load(TempEmailFilePath);
											if (pMail != null)
											{
												MethodInvoker objp0p1q      = null;
												MethodInvoker objw1p11      = null;
												HeaderProgressContext status = new HeaderProgressContext();
												status.Context              = holder;
												status.ProgressContext      = mboxContext;
												status.Message              = MapiMessage.FromMailMessage(pMail);
												status.Header               = new clsMessageHeader();

												if ((status.Message.Attachments.Count > 0))
												{
													status.Header.szATTSTAT = "0xa0090007";
												}
												else
												{
													status.Header.szATTSTAT = "00000000";
												}

												status.Header.szNo       = holder.ProgressMax;
												status.Header.cPath      = TempEmailFilePath;
												status.Header.szDate     = status.Message.DeliveryTime.ToString();
												status.Header.szFrom     = status.Message.SenderName;
												status.Header.szTYPE     = status.Message.MessageClass;
												
												if (status.Message.SenderEmailAddress != "" && status.Message.SenderEmailAddress != null && !status.Message.SenderEmailAddress.ToLower().Contains("unknown"))
												{
													status.Header.szFrom     = status.Header.szFrom + "  -  " + status.Message.SenderEmailAddress + "";
												}

												status.Header.szSubject = status.Message.Subject;
												if (messageList.InvokeRequired)
												{
													BrightIdeasSoftware.FastObjectListView obj5o    = messageList;
													if (objp0p1q == null)
													{
														objp0p1q = new MethodInvoker(status.AddHeaderToList);
													}
													obj5o.Invoke(objp0p1q);
												}
												else
												{
													messageList.AddObject(status.Header);
												}
												tempMessageHeaderList.Add(status.Header);
												if (!progressCallback.IsAborting)
												{
													try
													{
														if (folderTree.InvokeRequired)
														{
															TreeView objwwetp    = folderTree;
															if (objw1p11         == null)
															{
																objw1p11         = new MethodInvoker(status.ReportHeaderProgress);
															}
															objwwetp.Invoke(objw1p11);
														}
														else if (status.Message.Subject != null)
														{
															progressCallback.StepTo(holder.ProgressMax);
															progressCallback.SetText("Total Records from  " + holder.ProgressMax + "/" + mboxContext.MessageIndex + " - " + status.Message.Subject.ToString() + "");
														}
													}
													catch
													{
													}
												}
												else
												{
													progressCallback.End();
												}
											}
											// The counter only advances when the temporary file
											// exists, so szNo stays consecutive across messages
											// that fail to save; a message whose save throws skips
											// this line and its file name is reused.
											holder.ProgressMax = holder.ProgressMax + 1;
										}
									}
									catch
									{
									}
								}
								message = objMboxStorageReader.ReadNextMessage();
							}
						}
					}
					// The folder receives the shared header list even when the import was aborted
					// or failed part way, so it may hold only some messages.
					cFindMbox.MessageHeaderList = tempMessageHeaderList;
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
			finally
			{
				// The mbox reader holds its file until it is disposed, on any run.
				if (objMboxStorageReader != null) objMboxStorageReader.Dispose();
			}
		}


		// get calendar
		private DateTime _GetCalendarDate(string TxtEmailBody)
		{
			// On a match the text after the "Where:" prefix is passed to TryParse; when no match or
			// parse succeeds the current time is returned.
			string PATTERN = @"Where:([\t ])(.*?).[\r\n]";
			Match match = Regex.Match(TxtEmailBody, PATTERN, RegexOptions.IgnoreCase);
			if (match.Success)
			{
				string match1 = match.Value.Substring("Where:".Length).Trim();
				DateTime objcl0dataVal;
				if (DateTime.TryParse(match1, out objcl0dataVal))
				{
					return objcl0dataVal;
				}
				return DateTime.Now;
			}
			return DateTime.Now;

		}

        // Delete all files and subfolders inside a folder
        private void ClearDirectory(string folderPath)
		{
			try
			{
				DirectoryInfo folderInfo = new DirectoryInfo(folderPath);
				foreach (FileInfo fileInfo in folderInfo.GetFiles())
				{
					fileInfo.Delete();
				}
				// Subfolders are emptied recursively before each is deleted, since
				// DirectoryInfo.Delete without recursion fails on a non-empty folder. Any error
				// stops the clearing silently.
				foreach (DirectoryInfo dirInfo in folderInfo.GetDirectories())
				{
					ClearDirectory(dirInfo.FullName);
					dirInfo.Delete();
				}
			}
			catch (Exception ex)
			{
			}
		}

		#endregion

		#region wait & logging

		private void OnBackgroundWorkDoWork(object sender, DoWorkEventArgs e)
		{
			
		}

		private static string ToCleanString(object val)
		{
			string szValue = "";
			if (val == null)
				return "";
			try
			{
				var _type = val.GetType();

				// Only an object array gets a value; any other type fails the cast and gives an
				// empty string.
				object[] szObj = (object[])val;
				if (szObj.Count() > 0)
				{
					if (szObj.Count() == 1)
					{
						szValue = szObj[0].ToString();
					}
					else
					{
						foreach (string str in szObj)
						{
							szValue = szValue + str + ", ";
						}
						if (szValue.Length > 0)
						{
							// Only the trailing space is removed, so "a, b, " becomes "a, b," with
							// the final comma kept.
							szValue = szValue.Substring(0, szValue.Length - 1);
						}
					}

				}
				if (!string.IsNullOrEmpty(szValue))
				{
					szValue = szValue.Replace("br BgColor=\"#F3F3F3\"", "");
					szValue = szValue.Replace("br BgColor=F3F3F3", "");
					szValue = szValue.Replace("br BgColor=#F3F3F3", "");
				}
			}
			catch
			{

			}
			return szValue;
		}

		private string DecodeBase64(string base64EncodedData)
		{
			var base64EncodedBytes = Convert.FromBase64String(base64EncodedData);
			return System.Text.Encoding.UTF8.GetString(base64EncodedBytes);
		}
		
		private string GetEmptyText(string plainText)
		{
			return "";
		}
		
		private void OnFolderTreeAfterCheck(object sender, TreeViewEventArgs e)
		{
			// BeginUpdate and EndUpdate keep the tree from redrawing for each child changed;
			// setting Checked in code raises AfterCheck again for each child.
			folderTree.BeginUpdate();
			if (e.Node.Checked)
			{ SetChildNodesChecked(e.Node, true); }
			else { SetChildNodesChecked(e.Node, false); }
			folderTree.EndUpdate();
		}

		private bool SetChildNodesChecked(TreeNode node, bool check)
		{
			if (node.Nodes.Count == 0) { return false; }
			foreach (TreeNode item in node.Nodes)
			{
				item.Checked = check;
				// The recursive call only ever returns false, so every descendant is set to the
				// same checked state.
				if (SetChildNodesChecked(item, check))
				{
					return true;
				}
			}
			return false;
		}

		#endregion

		#region ConvertPabToCSV

		public string ReplaceByPattern(string xml, string original, string replace_With)
		{
			// The pattern is a regular expression matched without regard to case, so special
			// characters in it are not taken literally.
			xml = System.Text.RegularExpressions.Regex.Replace(xml, original, replace_With, RegexOptions.IgnoreCase);
			return xml;
		}

		#endregion

    }

}
