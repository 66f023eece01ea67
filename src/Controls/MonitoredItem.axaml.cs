/*-----*\
	File: MonitoredItem.axaml.cs
\*-----*/

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using LiveChartsCore;
using LiveChartsCore.SkiaSharpView;
using LiveChartsCore.SkiaSharpView.Avalonia;
using LiveChartsCore.SkiaSharpView.Painting;
using SkiaSharp;
using RFCoordinator.Models;
using RFCoordinator.Utilities;

namespace RFCoordinator.Controls;

public partial class MonitoredItem : UserControl
{
	/// <summary>
	/// Counts OnInitialized calls across all MonitoredItem instances (it is static). When the count
	/// reaches Monitored.TableData.Count, the whole table is treated as initialized, and the count
	/// then restarts at 0.
	/// </summary>
	private static int m_idxNextElem = 0;

	public MonitoredItem()
	{
		// The handler is attached before the XAML is loaded, so it is already in place if loading
		// raises Initialized.
		this.Initialized += OnInitialized;
		InitializeComponent();
	}

	private void InitializeComponent()
	{
		AvaloniaXamlLoader.Load(this);
	}

	private void OnInitialized(object? sender, EventArgs e)
	{
		if (Monitored.OurTableItems == null)
		{
			Monitored.OurTableItems = new List<MonitoredItem>();
		}

		// Registers instances only until the list holds TableData.Count of them, in initialization
		// order. The Populate methods later pair data rows with controls by this index.
		if (Monitored.OurTableItems.Count < Monitored.TableData.Count)
		{
			Monitored.OurTableItems.Add(this);
		}

		int nCount = Monitored.TableData.Count;
		m_idxNextElem++;
		// Example: with 3 table rows, the third instance to initialize makes the counter 3. That
		// sets the flag and notifies MainWindow once, then resets the counter, so a later batch of
		// 3 instances triggers the callback again.
		if (m_idxNextElem == nCount)
		{
			Monitored.IsInitialized_TableItems = true;
			MainWindow.OnInitialized_TableItems();
		}

		if (m_idxNextElem >= nCount)    // shouldn't need to use '>", but seems to get past the count...???
		{
			m_idxNextElem = 0;
		}

	}//end: OnInitialized()




	/// <summary>
	/// Fills the registered row controls, in order, with the filtered monitored data: the threshold
	/// band, amplitude charts, frequency label, amplitude label and checkbox. nResult is never
	/// changed, so every exit, including the catch path, returns 0.
	/// </summary>
	public static int PopulateRows(bool bIsStrictestChecked, bool bIsModerateChecked,
							bool bIsLenientChecked, bool bClearAllRows = true)
	{
		int nResult = 0;

		try
		{
			if (bClearAllRows)
			{
				ClearAllRows();
			}

			// Each call builds a fresh collection from the three stringency checkboxes. Its items
			// map by position onto OurTableItems.
			ObservableCollection<Monitored> data = Monitored.CreateTableData(bIsStrictestChecked, bIsModerateChecked, bIsLenientChecked);

			int idxNextElem = 0;
			foreach (Monitored elem in data)
			{
				double dAmplitudeDBM = elem.MonitoredAmplitudeDBM;
				string str_dbm = elem.StrMonitoredAmplitudeDBM;
				string strFreqText = elem.MonitoredFreqMHz;
				// Parsed with the current culture. Text that does not parse throws, which jumps to
				// the catch and leaves the remaining rows unfilled.
				double dF = double.Parse(strFreqText);

				// When there are more data items than row controls, the extra items are not shown.
				if (idxNextElem >= Monitored.OurTableItems.Count)   // shouldn't need to use '>", but seems to get past the count...???
				{
					return nResult;
				}
				MonitoredItem ourItem = Monitored.OurTableItems[idxNextElem];

				CartesianChart? chart1 = ourItem.Find<CartesianChart>("LvChart1");
				if (chart1 != null)
				{
					chart1.IsVisible = true;

					chart1.Sections = new RectangularSection[]
					{
						new RectangularSection
						{
							// Example: CurrentThresholdDBM = -90 and MinThresholdDBM = -120 give
							// Xi = -90 + 120 = 30 and Xj = 30 + 0.9 = 30.9. The result is a yellow
							// band whose width is 1% of the threshold's magnitude.
							Xi = Settings.CurrentThresholdDBM + Math.Abs((int)Settings.MinThresholdDBM.Value),
							Xj = Settings.CurrentThresholdDBM + Math.Abs(Settings.CurrentThresholdDBM * .01) + Math.Abs((int)Settings.MinThresholdDBM.Value),
							Fill = new SolidColorPaint(new SKColor(255, 255, 0))        // yellow
						}
					};

					if (AppData.IsPermittedToScan)
					{
						// floordB = -120, ceildB = 0
						Charts.ShowHorizontalMonitoredFreq(chart1, dAmplitudeDBM, -120, 0);
					}
				}

				CartesianChart? chart2 = ourItem.Find<CartesianChart>("LvChart2");
				if (chart2 != null)
				{
					// Without scan permission, the time-course series is dropped but the chart's
					// visibility is left as it is.
					if (AppData.IsPermittedToScan == false)
					{
						// Clear out all the data for the chart
						if (chart2.Series != null)
						{
							chart2.Series = null;
						}
					}
					else
					{
						chart2.IsVisible = true;

						// The first sample creates the time-course series. Later calls pass the
						// new amplitude to UpdateTimecourse.
						if (chart2.Series == null || chart2.Series.Count() == 0)
						{
							Charts.CreateTimecourse(chart2, dAmplitudeDBM);
						}
						else
						{
							Charts.UpdateTimecourse(chart2, dAmplitudeDBM);
						}
					}
				}

				Label? lbl = ourItem.FindControl<Label>("LblMonitoredFreqMHz");
				if (lbl != null)
				{
					// The "#" suppresses a leading zero, so 162.55 shows as "162.550" and 0.5 as
					// ".500".
					lbl.Content = dF.ToString("#.000");

					// Stringency is looked up from the raw frequency text. Any value other than
					// Strictest or Moderate gets the same green as Lenient.
					Stringency stringency = Support.GetStringency(strFreqText);
					switch (stringency)
					{
						case Stringency.Strictest:
							lbl.Foreground = Avalonia.Media.Brushes.Orange;
							break;

						case Stringency.Moderate:
							lbl.Foreground = Avalonia.Media.Brushes.DodgerBlue;
							break;

						case Stringency.Lenient:
							lbl.Foreground = Avalonia.Media.Brushes.LightGreen;
							break;

						default:
							lbl.Foreground = Avalonia.Media.Brushes.LightGreen;
							break;
					} //switch()
				} //if()


				// When scanning is not permitted, the amplitude label keeps whatever it held
				// before: empty after ClearAllRows, or the old value when bClearAllRows is false.
				if (AppData.IsPermittedToScan)
				{
					Label? lblDBM = ourItem.FindControl<Label>("LblStrMonitoredAmplitudeDBM");
					if (lblDBM != null)
					{
						lblDBM.Content = str_dbm + " dBm";
					}
				}

				// Make sure the items' checkboxes are visible...
				CheckBox? chk = ourItem.FindControl<CheckBox>("ChkBox");
				if (chk != null)
				{
					chk.IsVisible = true;
				}

				idxNextElem++;
			}

		}//end: try
		catch (Exception ex)
		{
			// The exception is logged with its file and line. Rows that were not reached stay as
			// they were.
			Support.MyException(Support.__FILE__(), Support.__LINE__(), ex.Message);
			return nResult;
		}

		return nResult; // 0 means success
	}//end: PopulateRows() [Monitored TableData items [item1, item2, item3]]


	/// <summary>
	/// Works the same way as PopulateRows, but shows only the frequency labels and the threshold
	/// band. Both charts lose their series, and neither the amplitude label nor the checkbox is
	/// touched, so checkboxes hidden by ClearAllRows stay hidden.
	/// </summary>
	public static int PopulateFreqsOnly(bool bIsStrictestChecked, bool bIsModerateChecked,
							bool bIsLenientChecked, bool bClearAllRows = true)
	{
		int nResult = 0;

		try
		{
			if (bClearAllRows)
			{
				ClearAllRows();
			}

			ObservableCollection<Monitored> data = Monitored.CreateTableData(bIsStrictestChecked, bIsModerateChecked, bIsLenientChecked);

			int idxNextElem = 0;
			foreach (Monitored elem in data)
			{
				string strFreqText = elem.MonitoredFreqMHz;
				double dF = double.Parse(strFreqText);

				if (idxNextElem >= Monitored.OurTableItems.Count)   // shouldn't need to use '>", but seems to get past the count...???
				{
					return nResult;
				}
				MonitoredItem ourItem = Monitored.OurTableItems[idxNextElem];

				CartesianChart? chart1 = ourItem.Find<CartesianChart>("LvChart1");
				if (chart1 != null)
				{
					chart1.IsVisible = true;

					chart1.Sections = new RectangularSection[]
					{
						new RectangularSection
						{
							Xi = Settings.CurrentThresholdDBM + Math.Abs((int)Settings.MinThresholdDBM.Value),
							Xj = Settings.CurrentThresholdDBM + Math.Abs(Settings.CurrentThresholdDBM * .01) + Math.Abs((int)Settings.MinThresholdDBM.Value),
							Fill = new SolidColorPaint(new SKColor(255, 255, 0))        // yellow
						}
					};

					// Chart #1 stays visible so the threshold band is drawn with no amplitude
					// series on it.
					if (chart1.Series != null)
					{
						// Clear out all the data for the chart
						chart1.Series = null;
					}
				}

				CartesianChart? chart2 = ourItem.Find<CartesianChart>("LvChart2");
				if (chart2 != null)
				{
					// NOTE: In "FreqsOnly" space, we do NOT want to show scrolling data in CHART #2
					if (chart2.Series != null)
					{
						chart2.Series = null;
					}
				}

				Label? lbl = ourItem.FindControl<Label>("LblMonitoredFreqMHz");
				if (lbl != null)
				{
					lbl.Content = dF.ToString("#.000");

					Stringency stringency = Support.GetStringency(strFreqText);
					switch (stringency)
					{
						case Stringency.Strictest:
							lbl.Foreground = Avalonia.Media.Brushes.Orange;
							break;

						case Stringency.Moderate:
							lbl.Foreground = Avalonia.Media.Brushes.DodgerBlue;
							break;

						case Stringency.Lenient:
							lbl.Foreground = Avalonia.Media.Brushes.LightGreen;
							break;

						default:
							lbl.Foreground = Avalonia.Media.Brushes.LightGreen;
							break;
					} //switch()
				} //if()

				idxNextElem++;
			}

		}//end: try
		catch (Exception ex)
		{
			Support.MyException(Support.__FILE__(), Support.__LINE__(), ex.Message);
			return nResult;
		}

		return nResult; // 0 means success
	}//end: PopulateFreqsOnly() [Monitored TableData items [item1, item2, item3]]


	/// <summary>
	/// Resets every registered row: it empties both labels, removes chart series, hides both charts
	/// and the checkbox. The row controls themselves stay registered. If OurTableItems is still
	/// null, the foreach throws and the catch logs it.
	/// </summary>
	public static void ClearAllRows()
	{
		try
		{
			foreach (MonitoredItem ourItem in Monitored.OurTableItems)
			{
				// Make sure all the rows are "Empty" - just clear txt_boxes (don't clear the ListBox!)
				Label? lblFreq = ourItem.FindControl<Label>("LblMonitoredFreqMHz");
				if (lblFreq != null)
				{
					lblFreq.Content = "";
				}

				CartesianChart? lvChart1 = ourItem.Find<CartesianChart>("LvChart1");
				if (lvChart1 != null)
				{
					// HIDE chart #1 (going to clear its series)

					// Clear out all the data for the chart
					lvChart1.Series = null;
					// Replacing the sections removes the yellow threshold band, so a chart shown
					// again later does not carry a stale band.
					lvChart1.Sections = Monitored.section_Blank;
					lvChart1.IsVisible = false;
				}

				Label? lbl = ourItem.FindControl<Label>("LblStrMonitoredAmplitudeDBM");
				if (lbl != null)
				{
					lbl.Content = "";
				}

				CartesianChart? lvChart2 = ourItem.Find<CartesianChart>("LvChart2");
				if (lvChart2 != null)
				{
					// Clear out all the data for the chart
					lvChart2.Series = null;
					lvChart2.Sections = Monitored.section_Blank;

					// HIDE chart #2
					lvChart2.IsVisible = false;
				}

				CheckBox? chk = ourItem.FindControl<CheckBox>("ChkBox");
				if (chk != null)
				{
					chk.IsVisible = false;
				}
			} //foreach()

		} //end: try
		catch (Exception ex)
		{
			Support.MyException(Support.__FILE__(), Support.__LINE__(), ex.Message);
			return;
		}
	} //end: ClearAllRows()



}//end: MonitoredItem()
