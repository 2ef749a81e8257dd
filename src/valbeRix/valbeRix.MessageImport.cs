/*
 * A Windows Forms screen that loads mail folder and mbox contents into a message list, plus text
 * and classification helpers used elsewhere. Selecting a node in the folder tree finds the
 * matching folder or mbox file among the loaded sources and resets the shared message lists. It
 * then queues a background import and shows a progress window modally. The import converts each
 * message to a header row, adds it to the visible list and a working list, and finally attaches
 * that list to the folder. The background path runs off the UI thread, so each control update is
 * marshalled with Invoke.
 */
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
	public partial class valbeRix : Form
	{
		#region Common Function

		/// <summary>
		/// Maps a message class and subject to a numeric code, and the first matching branch wins.
		/// Type tests and subject-substring tests are interleaved, so order matters. For example,
		/// subject "Meeting cancelled" with class "IPM.Note" matches no earlier branch, hits
		/// "cancel" and gives 9. Several branches share 3 or 0 with the default. szSubject must be
		/// non-null unless one of the first two type tests matches, because ToLower is called on
		/// it.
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
			MessageBodyContext body = new MessageBodyContext();
			body.BodyRtf = strRTF;
			body.BodyHtml = "";
			try
			{
				BodyConvertContext conversion = new BodyConvertContext();
				conversion.Body = body;
				// set a instance of MarkupConverter.
			    conversion.Converter = new MarkupConverter.MarkupConverter();
                // Control.Invoke is synchronous, so body.BodyHtml is read only after the
                // marshalled conversion returns. It starts as an empty string, so a failed
                // conversion returns "".
                if (htmlBrowser.InvokeRequired)
				{
					htmlBrowser.Invoke(new MethodInvoker(conversion.ConvertBodyToHtml));
				}
				else
				{
					body.BodyHtml = conversion.Converter.ConvertRtfToHtml(body.BodyRtf);
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, product.pd_title);
			}
			return body.BodyHtml; 
		}

		/// <summary>
		/// Only the exact capitalised and lowercase spellings are tested, so "FAILED" falls through
		/// to "OTHERS". Order decides overlaps: "Tentative, confirmed" becomes "TENTATIVES" because
		/// that test precedes "Confirmed". A null argument throws.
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

		/// <summary>
		/// Rewrites szBody in place. Control characters, '/', '(' and ')' become spaces, so
		/// "a/b(c)" becomes "a b c " and is then trimmed to "a b c". Null or empty input is left
		/// untouched, and any exception leaves szBody as it stood after its last successful
		/// assignment.
		/// </summary>
		private static void CleanText(ref string szBody, List<string> _tempStrings, string _imgSource, string _imgExtenstion)
		{
			try
			{
				if (!string.IsNullOrEmpty(szBody))
				{
					szBody = szBody.Replace("\b", " ").Replace("\0", " ").Replace("\t", " ").Replace("\r", " ").Replace("\a", " ").Replace("\v", " ").Replace("\x0002", " ").Replace("/", " ").Replace("\x0003", " ").Replace("(", " ").Replace(")", " ").Replace("\x0014", " ").Replace("\x001B", " ").Replace("\x0010", " ").Replace("\x0012", " ").Replace("\x0015", " ").Replace("\x0019", " ").Replace("\x0004", " ").Replace("\x0011", " ").Replace("\x0016", " ").Replace("\x000F", " ").Replace("\x0019", " ").Replace("\x000E", " ").Replace("\x0012", " ").Replace("\x0013", " ");
					if (_tempStrings.Count > 0)
					{
						// Every entry of _tempStrings is substituted except those equal to
						// _imgExtenstion or "display:none;".
						for (int cnt = 0; cnt < _tempStrings.Count; cnt += 1)
						{
							try
							{
								// Entries are matched against text that has already been cleaned,
								// so an entry containing '/', '(' or ')' finds nothing. An empty
								// entry makes Replace throw, which the inner catch skips.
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

		/// <summary>
		/// The first test looks for a literal backslash before "rtf". In the second, "\r" is a
		/// carriage return, so it matches "{", CR, then "tf". Null input or any error from the
		/// stripper yields "".
		/// </summary>
		private static string StripRichTextIfNeeded(string rtf)
		{
			try
			{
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

		/// <summary>
		/// Both separators split the path and empty pieces are dropped, so a trailing separator is
		/// ignored: "C:\mail\Inbox\" gives "Inbox". A path made only of separators gives null.
		/// </summary>
		public string GetLastPathSegment(string path)
		{
			return path.Split(new string[] { "\\", "/" }, StringSplitOptions.RemoveEmptyEntries).LastOrDefault();
		}

		#endregion

		#region Export Function

		/// <summary>
		/// FullPath naming an existing file means an mbox file node; otherwise the node is treated
		/// as a folder. The search assigns currentSourceFilePath and folderList for each source it
		/// inspects, so they end up describing the source where the search stopped. Folders match
		/// by TreeNode identity and mbox files by path equality. The worker reads selectedFolder,
		/// isFolderSelected and currentMboxFilePath, so these must be settled before it is queued.
		/// </summary>
		private void OnFolderTreeAfterSelect(object sender, TreeViewEventArgs e)
		{
			TreeNode treeNode = folderTree.SelectedNode;
			try
			{
				if (treeNode != null)
				{
					string nodePath = "";
					selectedPath = "";
					nodePath = treeNode.FullPath;
					selectedFolder = null;
					isFolderSelected = true;
					if (File.Exists(nodePath))
					{
						isFolderSelected = false;
					}

					bool folderFound = false;
					try
					{
						foreach (sourceFileList sFList in sourceFiles)
						{
							if (!folderFound)
							{
								currentSourceFilePath = sFList.FilePath;
								folderList = sFList.FolderList;
								if (folderList != null)
								{
									foreach (clsFolderList folder in folderList)
									{
										if (!folderFound)
										{
											if (isFolderSelected)
											{
												if (folder.TreeNode != treeNode)
												{
													continue;
												}
												selectedFolder = folder;
												folderFound = true;
												break;
											}
											foreach (string mbox in folder.MboxFileList)
											{
												if (nodePath == mbox)
												{
                                                    selectedFolder     = folder;
                                                    currentMboxFilePath = mbox;
													folderFound       = true;
													break;
												}
											}
										}
									}
									// The inner break at 275 leaves only the mbox loop; this break
									// stops scanning further sources once a match is made.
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
						// The lists are replaced before the worker starts because the worker
						// appends to them from the thread pool.
						messageList.ClearObjects();
						tempMessageHeaderList  = new List<clsMessageHeader>();
						mapiMessages        = new List<MapiMessage>();
						selectedFolder.MessageHeaderList = null;
                        var progressWindow = new ProgressWindow();
                        progressWindow.Text = "eMail Details Preview : " + GetLastPathSegment(selectedFolder.FullPath);
						// The progress window is passed as the worker's state and cast there to
						// IProgressCallback. ShowDialog keeps the form modal while the import
						// runs.
						ThreadPool.QueueUserWorkItem(ImportMessagesWorker, progressWindow);
						progressWindow.ShowDialog();
					}

				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
		}
		
		// extraxt mail details & view
		private void ImportMessagesWorker(object state)
		{
			progressCallback = state as IProgressCallback;
			if (folderTree.InvokeRequired)
			{
				folderTree.Invoke(new MethodInvoker(DisableFolderTree));
			}
			else
			{
				folderTree.Enabled = false;
			}
			if (!progressCallback.IsAborting)
			{
				ImportFolderMessages(selectedFolder);
			}
			if (folderTree.InvokeRequired)
			{
				folderTree.Invoke(new MethodInvoker(EnableFolderTree));
			}
			else
			{
				folderTree.Enabled = true;
			}
			progressCallback.End();
			progressCallback = null;
		}


		// get message details
		private void ImportFolderMessages(clsFolderList folder)
		{
			MboxrdStorageReader objMboxStorageReader = null;
			try
			{
				if (!progressCallback.IsAborting && folder != null)
				{
					MailMessage pMail;
					if (isFolderSelected)
					{
						if (folder.MimeFileList != null)
						{
							MimeImportProgress mimeProgress = new MimeImportProgress();
							mimeProgress.Converter = this;
							mimeProgress.MessageCount = folder.MimeFileList.Count;
							if (folderTree.InvokeRequired)
							{
								folderTree.Invoke(new MethodInvoker(mimeProgress.AdvanceProgress));
							}
							else
							{
								progressCallback.Begin(0, mimeProgress.MessageCount + 1);
							}
							if (mimeProgress.MessageCount > 0)
							{
								MimeImportCounter counter = new MimeImportCounter();
								counter.MessageNumber = 0;
								foreach (string mimeFile in folder.MimeFileList)
								{
									if (!progressCallback.IsAborting)
									{
										try
										{
											pMail = MailMessage.Load(mimeFile);
											if (pMail != null)
											{
												MessageProgressContext msgContext   = new MessageProgressContext();
												msgContext.Counter                  = counter;
												msgContext.Progress                 = mimeProgress;
												msgContext.Message                  = MapiMessage.FromMailMessage(pMail);
												
												mapiMessages.Add(msgContext.Message);
												msgContext.Header        = new clsMessageHeader();

												if (msgContext.Message.Attachments.Count > 0)
												{
													msgContext.Header.szATTSTAT = "0xa0090007";
												}
												else
												{
													msgContext.Header.szATTSTAT = "00000000";    
												}

												msgContext.Header.szNo           = counter.MessageNumber;
												msgContext.Header.cPath          = mimeFile;
												msgContext.Header.szDate         = msgContext.Message.DeliveryTime.ToString();
												msgContext.Header.szFrom         = msgContext.Message.SenderName;
												msgContext.Header.szTYPE         = msgContext.Message.MessageClass;
                                                
												// The sender column becomes "Name  -  address" only
												// when the address is non-empty and does not contain
												// "unknown" in any case.
												if(msgContext.Message.SenderEmailAddress!="" && msgContext.Message.SenderEmailAddress != null && !msgContext.Message.SenderEmailAddress.ToLower().Contains("unknown"))
												{
													msgContext.Header.szFrom  = msgContext.Header.szFrom + "  -  " + msgContext.Message.SenderEmailAddress;
												}
												msgContext.Header.szSubject = msgContext.Message.Subject;
												if (messageList.InvokeRequired)
												{
													messageList.Invoke(new MethodInvoker(msgContext.AddMessageToList));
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
															folderTree.Invoke(new MethodInvoker(msgContext.ReportMessageProgress));
														}
														else if(msgContext.Message.Subject != null)
														{
															progressCallback.StepTo(counter.MessageNumber);
															progressCallback.SetText("Total Records from  " + counter.MessageNumber + "/" + mimeProgress.MessageCount + " - " + msgContext.Message.Subject);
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
											// The counter advances after a load that returned
											// null, but not after one that threw. szNo is
											// therefore a sequence over processed files rather
											// than a position in MimeFileList.
											counter.MessageNumber = counter.MessageNumber + 1;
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
						MboxImportContext mboxContext   = new MboxImportContext();
						mboxContext.Converter           = this;
						objMboxStorageReader            = new MboxrdStorageReader(currentMboxFilePath, true);
						mboxContext.MessageCount        = objMboxStorageReader.GetTotalItemsCount();
						if (folderTree.InvokeRequired)
						{
							folderTree.Invoke(new MethodInvoker(mboxContext.AdvanceProgressBar));
						}
						else
						{
							progressCallback.Begin(0, mboxContext.MessageCount + 1);
						}
						if (mboxContext.MessageCount > 0)
						{
							MboxImportCounter holder   = new MboxImportCounter();
							holder.MessageNumber       = 0;
							MailMessage message = null;
							message = objMboxStorageReader.ReadNextMessage();
							while (message != null)
							{
								if (progressCallback.IsAborting)
								{
									break;
								}
								if (!progressCallback.IsAborting)
								{
									try
									{
										// The quoted part of the custom format is copied
										// literally, so message 3 is saved as
										// "3_emailAttachment_tmp.eml" in outputFolder.
										string TempEmailFileName = holder.MessageNumber.ToString("0'_emailAttachment_tmp'");
										string TempEmailFilePath = Path.Combine(outputFolder, TempEmailFileName + ".eml");
										message.Save(TempEmailFilePath);
										if (File.Exists(TempEmailFilePath))
										{
											pMail = MailMessage.Load(TempEmailFilePath);
											if (pMail != null)
											{
												HeaderProgressContext msgContext = new HeaderProgressContext();
												msgContext.Counter              = holder;
												msgContext.Progress             = mboxContext;
												msgContext.Message              = MapiMessage.FromMailMessage(pMail);
												msgContext.Header               = new clsMessageHeader();

												if ((msgContext.Message.Attachments.Count > 0))
												{
													msgContext.Header.szATTSTAT = "0xa0090007";
												}
												else
												{
													msgContext.Header.szATTSTAT = "00000000";
												}

												msgContext.Header.szNo       = holder.MessageNumber;
												// cPath names the temporary file, not the mbox, so
												// that file backs this row.
												msgContext.Header.cPath      = TempEmailFilePath;
												msgContext.Header.szDate     = msgContext.Message.DeliveryTime.ToString();
												msgContext.Header.szFrom     = msgContext.Message.SenderName;
												msgContext.Header.szTYPE     = msgContext.Message.MessageClass;
												
												if (msgContext.Message.SenderEmailAddress != "" && msgContext.Message.SenderEmailAddress != null && !msgContext.Message.SenderEmailAddress.ToLower().Contains("unknown"))
												{
													msgContext.Header.szFrom     = msgContext.Header.szFrom + "  -  " + msgContext.Message.SenderEmailAddress;
												}

												msgContext.Header.szSubject = msgContext.Message.Subject;
												if (messageList.InvokeRequired)
												{
													messageList.Invoke(new MethodInvoker(msgContext.AddHeaderToList));
												}
												else
												{
													messageList.AddObject(msgContext.Header);
												}
												tempMessageHeaderList.Add(msgContext.Header);
												if (!progressCallback.IsAborting)
												{
													try
													{
														if (folderTree.InvokeRequired)
														{
															folderTree.Invoke(new MethodInvoker(msgContext.ReportHeaderProgress));
														}
														else if (msgContext.Message.Subject != null)
														{
															progressCallback.StepTo(holder.MessageNumber);
															progressCallback.SetText("Total Records from  " + holder.MessageNumber + "/" + mboxContext.MessageCount + " - " + msgContext.Message.Subject);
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
											// Advances only when the saved file exists and nothing
											// threw, so after a failure the next message reuses
											// and overwrites the same file name.
											holder.MessageNumber = holder.MessageNumber + 1;
										}
									}
									catch
									{
									}
								}
								// This call is outside the per-message try, so a reader error ends
								// the loop through the outer catch.
								message = objMboxStorageReader.ReadNextMessage();
							}
						}
					}
					// The list is attached even after an abort, so the folder can hold a partial
					// set of headers.
					folder.MessageHeaderList = tempMessageHeaderList;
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
		private DateTime GetCalendarDate(string TxtEmailBody)
		{
			// On a match the text after the "Where:" prefix is passed to TryParse; when no match or
			// parse succeeds the current time is returned.
			string PATTERN = @"Where:([\t ])(.*?).[\r\n]";
			Match match = Regex.Match(TxtEmailBody, PATTERN, RegexOptions.IgnoreCase);
			if (match.Success)
			{
				// match.Value still contains the separator and the trailing newline, which Trim
				// removes. The single character matched before the newline stays in dateText. A
				// null body makes Regex.Match throw.
				string dateText = match.Value.Substring("Where:".Length).Trim();
				DateTime date;
				if (DateTime.TryParse(dateText, out date))
				{
					return date;
				}
				return DateTime.Now;
			}
			return DateTime.Now;

		}

        // Delete all files and subfolders inside a folder
        private void ClearDirectory(string folderPath)
		{
			// DirectoryInfo.Delete without the recursive flag needs an empty folder, so each
			// subfolder is emptied depth-first before it is deleted. The folder itself is kept.
			// The first exception stops the remaining deletions silently.
			try
			{
				DirectoryInfo folderInfo = new DirectoryInfo(folderPath);
				foreach (FileInfo fileInfo in folderInfo.GetFiles())
				{
					fileInfo.Delete();
				}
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

		/// <summary>
		/// Expects an object array; any other type fails the cast and yields "". One element uses
		/// its ToString. With several elements, each is cast to string and joined with ", ". Only
		/// the final space is cut, so ["a","b"] becomes "a, b,". A non-string element throws
		/// mid-loop and returns the text gathered so far.
		/// </summary>
		private static string ToCleanString(object val)
		{
			string szValue = "";
			if (val == null)
				return "";
			try
			{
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
			// Invalid Base64 makes FromBase64String throw FormatException; valid bytes are read as
			// UTF-8.
			var base64EncodedBytes = Convert.FromBase64String(base64EncodedData);
			return System.Text.Encoding.UTF8.GetString(base64EncodedBytes);
		}
		
		private string GetEmptyText(string plainText)
		{
			return "";
		}
		
		private void OnFolderTreeAfterCheck(object sender, TreeViewEventArgs e)
		{
			// BeginUpdate and EndUpdate suppress repainting while many nodes change. Setting
			// Checked on each child raises AfterCheck again, so nested handler calls also visit
			// each subtree.
			folderTree.BeginUpdate();
			if (e.Node.Checked)
			{ SetChildNodesChecked(e.Node, true); }
			else { SetChildNodesChecked(e.Node, false); }
			folderTree.EndUpdate();
		}

		/// <summary>
		/// A leaf returns false, and a parent returns true only when a child does, so every call
		/// returns false and the whole subtree is visited.
		/// </summary>
		private bool SetChildNodesChecked(TreeNode node, bool check)
		{
			if (node.Nodes.Count == 0) { return false; }
			foreach (TreeNode item in node.Nodes)
			{
				item.Checked = check;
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
			// original is a regular expression matched case-insensitively, and replace_With may
			// use $ substitutions. For example, pattern "a+" on "AAb" with "x" gives "xb".
			xml = System.Text.RegularExpressions.Regex.Replace(xml, original, replace_With, RegexOptions.IgnoreCase);
			return xml;
		}

		#endregion

    }

}
