/*
 * Builds and maintains the device-parameter panel of the online settings page. AddDeviceParameters
 * and AddInstanceParameters read member values through WatbusAPI and add a label plus a value
 * control per row to parametersPanel. Each row's position comes from the shared locX/locY fields,
 * which CalculateNextControlsLoc and CalculatePresentationLabelPos update after every control is
 * added. AlignControls then lines up the rows by parsing control names of the form
 * "prefix#Kind|index". AddInstanceParameters stores each member's GUIMemberValue in
 * currentControlList, and GetAttributeChangeStatus re-reads the device and compares against that
 * list to report whether the panel is stale.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Windows.Forms.Design;
using System.Resources;
using System.Collections;
using System.Drawing;
using BelmeLia.GalmeLio.EZZONECONFIGURATOR.WizardLibrary;
using BelmeLia.GalmeLio.EZZONECONFIGURATOR.WatbusAppLibrary;
using static BelmeLia.GalmeLio.EZZONECONFIGURATOR.WatbusAppLibrary.WatbusEnumerations;
using static BelmeLia.GalmeLio.EZZONECONFIGURATOR.WatbusAppLibrary.FrameStructures;
using BelmeLia.GalmeLio.EZZONECONFIGURATOR.FileLibrary;

namespace BelmeLia.GalmeLio.EZZONECONFIGURATOR
{
    public partial class EditSettingsOnLine : InteriorWizardPage
    {
        /// <summary>
        /// Returns the width a combo box needs to show its longest item: each item's rendered text
        /// width plus 20 pixels of padding, never less than the box's current width. For example, a
        /// box 100 wide whose longest item measures 95 gives 115. An empty list returns the current
        /// width unchanged.
        /// </summary>
        public int GetMaximumWidth(ComboBox c)
        {
            int wd = c.Width;
            Font fnt = c.Font;
            string lbl = "";
            int textboxWidth = 0;
            for (int i = 0; i <= c.Items.Count - 1; i++)
            {
                lbl = c.Items[i].ToString();
                // The 20 pixels leave room beyond the bare text, such as the drop-down button; it
                // is applied to every item before comparing.
                textboxWidth = TextRenderer.MeasureText(lbl, fnt).Width + 20;
                if (textboxWidth > wd)
                {
                    wd = textboxWidth;
                }
            }
            return wd;
        }

        /// <summary>
        /// Same sizing rule as the combo box overload, applied to the text box's current text only:
        /// measured width plus 20, or the existing width if that is larger.
        /// </summary>
        public int GetMaximumWidth(TextBox t)
        {
            int wd = t.Width;
            Font fnt = t.Font;
            string txt = t.Text;
            int txtboxWid = TextRenderer.MeasureText(txt, fnt).Width + 20;
            if (txtboxWid > wd)
            {
                wd = txtboxWid;
            }
            return wd;
        }

        /// <summary>
        /// Moves the shared layout cursor past the control with the given name: the next label goes
        /// ySpace below it, and the value control for the current row sits level with it at its
        /// width plus xSpace. Example: a label at y 10 and 120 wide, with ySpace 30 and xSpace 10,
        /// gives next label y 40, value x 130, value y 10. Callers must add the label first and
        /// call this before adding the value control, or the value lands at the previous row's
        /// position.
        /// </summary>
        private void CalculateNextControlsLoc(string nameOfControl)
        {
            try
            {
                foreach (Control c in parametersPanel.Controls)
                {
                    if (c.Name == nameOfControl)
                    {
                        locYOfMemberName = c.Location.Y + ySpace;
                        // The value x is taken from the label's width alone, not its X plus width,
                        // so it assumes the label starts near the panel's left edge; AlignControls
                        // later resets value x anyway.
                        locXOfMemberValue = c.Size.Width + xSpace;
                        locYOfMemberValue = c.Location.Y;
                        // Only the first control with a matching name is used; if none matches,
                        // the cursor fields keep their old values.
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                string errMsg = "Exception in CalculateNextcontrolsLoc Method of EditSettingsOnLine.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(errMsg);
            }
        }

        /// <summary>
        /// Sets the position for a row's unit label: xSpace to the right of the named value
        /// control's right edge, on the same y. The result is read from
        /// locXOfPresentationLabel/locYOfPresentationLabel by the AddLabel call that follows.
        /// </summary>
        private void CalculatePresentationLabelPos(string nameOfControl)
        {
            try
            {
                foreach (Control c in parametersPanel.Controls)
                {
                    if (c.Name == nameOfControl)
                    {
                        locXOfPresentationLabel = c.Location.X + c.Size.Width + xSpace;
                        locYOfPresentationLabel = c.Location.Y;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                string errMsg = "Exception in CalculatePresentationLabelPos Method of EditSettingsOnLine.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(errMsg);
            }
        }

        /// <summary>
        /// Right-aligns all parameter labels, moves all text boxes and combo boxes into one column,
        /// and places each unit label just after its value control. It relies on every panel
        /// control being named "prefix#Kind|index"; a name without '#' makes sutrs[1] throw, which
        /// the catch logs, leaving the rest of the layout as it was.
        /// </summary>
        private void AlignControls()
        {
            try
            {
                int maxLblWidth = 0, maxLblRPos = 0;
                char[] charSeperator = new char[1] {'#'};
                char[] charSeperator1 = new char[1] { '|' };
                string[] sutrs = null;
                string[] segmnts = null;
                string[] sgts = null;
                string[] nsgts = null;
                foreach (Control c in parametersPanel.Controls)
                {
                    // Splitting "Setpoint#LblParam|4" on '#' then '|' gives sgts = { "LblParam",
                    // "4" }: the kind and the row index.
                    sutrs = c.Name.Split(charSeperator);
                    sgts = sutrs[1].Split(charSeperator1);
                    // First pass: find the widest parameter label and remember its right edge;
                    // unit labels (LblUnit) are ignored here.
                    if (c.GetType() == typeof(Label))
                    {
                        if (sgts[0] == "LblParam")
                        {
                            if (c.Size.Width > maxLblWidth)
                            {
                                maxLblWidth = c.Size.Width;
                                maxLblRPos = c.Location.X + c.Size.Width;
                            }
                        }
                    }
                }

                foreach (Control c in parametersPanel.Controls)
                {
                    sutrs = c.Name.Split(charSeperator);
                    sgts = sutrs[1].Split(charSeperator1);
                    if (c.GetType() == typeof(Label))//incase of label
                    {
                        if (sgts[0] == "LblParam")
                        {
                            // Second pass: a label narrower than the widest is shifted right by
                            // the width difference so right edges match. Example: widest 150 at x
                            // 0 (right edge 150), a 100-wide label at x 0 moves to x 50. Labels
                            // already reaching the right edge are left alone.
                            int rCornerDiff = maxLblWidth - c.Size.Width;
                            if ((c.Location.X + c.Size.Width) < maxLblRPos)
                            {
                                c.Location = new Point(c.Location.X + rCornerDiff, c.Location.Y);
                            }
                        }
                    }
                    else if (c.GetType() == typeof(TextBox) || c.GetType() == typeof(ComboBox))//incase of textbox or combobox
                    {
                        // Value controls all move to the widest label's width plus xSpace. If the
                        // panel has no parameter labels, maxLblWidth stays 0 and they go to x =
                        // xSpace.
                        c.Location = new Point(maxLblWidth + xSpace, c.Location.Y);                        
                    }
                }
                // Third pass, run after values have moved: for every Txt or Cmb control, find the
                // LblUnit with the same row index and place it spaceForPresentationLabel past the
                // value's right edge, keeping its own y.
                foreach(Control c in parametersPanel.Controls)
                {
                    sutrs = c.Name.Split(charSeperator);
                    sgts = sutrs[1].Split(charSeperator1);
                    if (sgts[0] == "Txt" || sgts[0] == "Cmb")//Appending Presentation Label
                    {
                        foreach (Control ctrl in parametersPanel.Controls)
                        {
                            segmnts = ctrl.Name.Split(charSeperator);
                            nsgts = segmnts[1].Split(charSeperator1);
                            // nsgts[1] is the row index, so pairing depends on
                            // AddInstanceParameters giving a row's value control and unit label
                            // the same i.
                            if (nsgts[0] == "LblUnit" && nsgts[1] == sgts[1])
                            {
                                ctrl.Location = new Point(c.Location.X + c.Size.Width + spaceForPresentationLabel, ctrl.Location.Y);
                                break;
                            }
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                string errMsg = "Exception in AlignControls Method of EditSettingsOnLine.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(errMsg);
            }
        }

        /// <summary>
        /// Returns the depth of a tree node, counting the root as 1 and capping at 4; a null node
        /// or a root both give 1. Example: a node whose parent has a parent but no grandparent
        /// gives 3. Returns -1 only if an exception is caught.
        /// </summary>
        private int CalculateLevel(TreeNode node)
        {
            try
            {                
                int level=1;
                if (node != null && node.Parent != null)
                {                    
                    if (node.Parent.Parent != null)
                    {                        
                        if (node.Parent.Parent.Parent != null)
                        {                            
                            level = 4;
                        }
                        else
                        {
                            level = 3;
                        }
                    }
                    else
                    {                        
                        level = 2;
                    }
                }
                return level;
            }
            catch (Exception ex)
            {
                string errMsg = "Exception in CalculateLevel Method of EditSettingsOnLine.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(errMsg);
                return -1;
            }
        }

        /// <summary>
        /// Fills the panel with three fixed device rows: the name as a text box, the temperature
        /// unit as a combo box and the firmware revision as a text box. Each member's IDs are
        /// looked up by display name in the XML file, skipped if WatbusAPI marks it failed or its
        /// value cannot be read, and otherwise placed at the shared layout cursor. Rows that are
        /// skipped leave the cursor where it was, so later rows move up.
        /// </summary>
        private void AddDeviceParameters()
        {
            try
            {
                paramtersLabel.Text = "Parameters: Device";
                // The three IDs are passed to GetMemberAttributeAndValue in the same order
                // AddInstanceParameters uses for classID, instanceID and memberID.
                int[] deviceNameIDs = new int[3];
                string deviceAttributeVal = "UNKNOWN";
                DeviceClassMemberValAndAttribute memberAttributeForDeviceName = new DeviceClassMemberValAndAttribute();
                GUIMemberValue deviceNameValue = new GUIMemberValue();
                bool retVal = FileAPI.GetClassMemberInstanceIDFromXML("Device Name", ref deviceNameIDs);
                if (retVal && !WatbusAPI.IsFailedElement(deviceNameIDs[0], deviceNameIDs[2], deviceNameIDs[1]))
                {
                    bool retVal1 = WatbusAPI.GetMemberAttributeAndValue(deviceNameIDs[0], deviceNameIDs[1], deviceNameIDs[2], ref memberAttributeForDeviceName);
                    if (retVal1)
                    {
                        deviceNameValue = GetPresentationValue(memberAttributeForDeviceName);
                        // The trailing space on the label text is the same on every parameter
                        // label this page adds.
                        AddLabel("deviceName#LblParam|1", (deviceNameValue.memberName + " "), locXOfMemberName, locYOfMemberName, true);
                        CalculateNextControlsLoc("deviceName#LblParam|1");
                        deviceAttributeVal = Convert.ToString(deviceNameValue.memberValue[0]);
                        // When the device reports a name different from the cached selection, the
                        // cache and the tree's root node text are updated so the tree shows the
                        // name just read.
                        if ((WatbusAPI.selectedDevice.Trim()) != (deviceAttributeVal.Trim()))
                        {
                            WatbusAPI.selectedDevice = (deviceAttributeVal.Trim());
                            if (parameterMenuTreeView.Nodes != null && parameterMenuTreeView.Nodes.Count > 0)
                            {
                                parameterMenuTreeView.Nodes[0].Text = WatbusAPI.selectedDevice;
                            }
                        }
                        // Text box property layout, the same as AddInstanceParameters uses for
                        // IntTextBox rows: 0 presentation, 1 read access, 2 to 4 the three IDs, 5
                        // representation, 6 maximum, 7 minimum, 8 current value, 9 access.
                        string[] controlProperties = new string[10];
                        controlProperties[0] = deviceNameValue.presentation.ToString();
                        controlProperties[1] = deviceNameValue.readAccess.ToString();
                        controlProperties[2] = Convert.ToString(deviceNameIDs[0]);
                        controlProperties[3] = Convert.ToString(deviceNameIDs[1]);
                        controlProperties[4] = Convert.ToString(deviceNameIDs[2]);
                        controlProperties[5] = deviceNameValue.representation.ToString();
                        controlProperties[6] = deviceNameValue.maxValue[0].ToString();
                        controlProperties[7] = deviceNameValue.minValue[0].ToString();
                        controlProperties[8] = deviceAttributeVal;
                        controlProperties[9] = deviceNameValue.access.ToString();
                        // Tab order for the fixed rows starts at startTabIndex and rises by one
                        // per row.
                        AddTextBox("deviceName#Txt|1", deviceAttributeVal, locXOfMemberValue, locYOfMemberValue, deviceNameValue.access, controlProperties, startTabIndex);
                    }
                }

                // The enum items are copied into a new list, and the combo box receives the copy
                // rather than deviceNameValue.enumlist.
                ArrayList enumlist = new ArrayList();
                string[] controlProperties1 = new string[10];
                int[] temparatureForamtIDs = new int[3];
                memberAttributeForDeviceName = new DeviceClassMemberValAndAttribute();
                string temperatureUnit = string.Empty;
                deviceNameValue = new GUIMemberValue();
                retVal = FileAPI.GetClassMemberInstanceIDFromXML("Temperature Unit", ref temparatureForamtIDs);                
                if (retVal && !WatbusAPI.IsFailedElement(temparatureForamtIDs[0], temparatureForamtIDs[2], temparatureForamtIDs[1]))
                {
                    bool retVal1 = WatbusAPI.GetMemberAttributeAndValue(temparatureForamtIDs[0], temparatureForamtIDs[1], temparatureForamtIDs[2], ref memberAttributeForDeviceName);
                    if (retVal1)
                    {
                        deviceNameValue = GetPresentationValue(memberAttributeForDeviceName);
                        AddLabel("temperatureUnits#LblParam|2", (deviceNameValue.memberName+" "), locXOfMemberName, locYOfMemberName, true);
                        CalculateNextControlsLoc("temperatureUnits#LblParam|2");
                        temperatureUnit = Convert.ToString(deviceNameValue.memberValue[0]);
                        // Combo box property layout differs from the text box one: slot 6 holds
                        // the current value text and slot 7 the access.
                        controlProperties1[0] = deviceNameValue.presentation.ToString();
                        controlProperties1[1] = deviceNameValue.readAccess.ToString();
                        controlProperties1[2] = Convert.ToString(temparatureForamtIDs[0]);
                        controlProperties1[3] = Convert.ToString(temparatureForamtIDs[1]);
                        controlProperties1[4] = Convert.ToString(temparatureForamtIDs[2]);
                        controlProperties1[5] = deviceNameValue.representation.ToString();
                        controlProperties1[7] = deviceNameValue.access.ToString();
                        for (int i = 0; i < deviceNameValue.enumlist.Count; i++)
                        {
                            enumlist.Add(deviceNameValue.enumlist[i]);
                        }
                        // Either branch stores the unit text read from the device in slot 6, so an
                        // empty reading is kept as an empty string.
                        if (temperatureUnit == "")
                        {
                           controlProperties1[6] = "";
                           temperatureUnit = "";
                        }
                        else
                        {
                            controlProperties1[6] = temperatureUnit;
                        }
                        // selectedItem starts as a new, empty enumItems; it is replaced only by
                        // the first enum item whose Text equals the unit read from the device.
                        enumItems ee=new enumItems(),selectedItem= ee;
                        for (int i = 0; i < deviceNameValue.enumlist.Count; i++)
                        {
                            ee = (enumItems)deviceNameValue.enumlist[i];
                            if (ee.Text == temperatureUnit)
                            {
                                selectedItem = ee;
                                break;
                            }
                        }
                        AddCombobox("temperature#Cmb|2", enumlist, locXOfMemberValue, locYOfMemberValue, selectedItem, deviceNameValue.access, controlProperties1, startTabIndex+1);
                    }
                }

                int[] firmwareRevIDs = new int[3];
                memberAttributeForDeviceName = new DeviceClassMemberValAndAttribute();
                retVal = FileAPI.GetClassMemberInstanceIDFromXML("Firmware Revision", ref firmwareRevIDs);
                if (retVal && !WatbusAPI.IsFailedElement(firmwareRevIDs[0], firmwareRevIDs[2], firmwareRevIDs[1]))
                {
                    bool retVal1 = WatbusAPI.GetMemberAttributeAndValue(firmwareRevIDs[0], firmwareRevIDs[1], firmwareRevIDs[2], ref memberAttributeForDeviceName);
                    if (retVal1)
                    {
                        // The firmware row adds no CalculateNextControlsLoc call after its text
                        // box, so the cursor is left just below its label for whatever is added
                        // next.
                        deviceNameValue = new GUIMemberValue();
                        deviceNameValue = GetPresentationValue(memberAttributeForDeviceName);
                        AddLabel("firmwareVersion#LblParam|3", (deviceNameValue.memberName + " "), locXOfMemberName, locYOfMemberName, true);
                        string[] controlProperties = new string[10];
                        controlProperties[0] = deviceNameValue.presentation.ToString();
                        controlProperties[1] = deviceNameValue.readAccess.ToString();
                        controlProperties[2] = Convert.ToString(firmwareRevIDs[0]);
                        controlProperties[3] = Convert.ToString(firmwareRevIDs[1]);
                        controlProperties[4] = Convert.ToString(firmwareRevIDs[2]);
                        controlProperties[5] = deviceNameValue.representation.ToString();
                        controlProperties[6] = deviceNameValue.maxValue[0].ToString();
                        controlProperties[7] = deviceNameValue.minValue[0].ToString();
                        controlProperties[8] = deviceNameValue.memberValue[0].ToString();
                        controlProperties[9] = deviceNameValue.access.ToString();
                        CalculateNextControlsLoc("firmwareVersion#LblParam|3");
                        this.AddTextBox("firmwareVersion#Txt|3", deviceNameValue.memberValue[0].ToString(), locXOfMemberValue, locYOfMemberValue, deviceNameValue.access, controlProperties, startTabIndex+2); 
                    }
                }
                
            }
            catch (Exception ex)
            {
                string errMsg = "Exception in AddDeviceParameters Method of EditSettingsOnLine.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(errMsg);
            }
        }

        /// <summary>
        /// Reports whether the device's view of the selected menu instance differs from the
        /// snapshot in currentControlList taken by AddInstanceParameters. It re-reads every
        /// non-failed member of that instance and returns true if the number of readable members
        /// differs, or if any member at the same position differs in name, control type, access,
        /// active state or presentation unit. A changed value counts only for enum combo members.
        /// Returns false when no node with a parent is selected, when nothing differs, or on an
        /// exception.
        /// </summary>
        private bool GetAttributeChangeStatus()
        {
            try
            {
                if (parameterMenuTreeView != null && parameterMenuTreeView.SelectedNode != null)
                {
                    if (parameterMenuTreeView.SelectedNode.Parent != null)
                    {
                        // The selected node's Tag holds the instance ID and its parent's Tag the
                        // ID passed to GetInstanceElements as the menu's class, the same pairing
                        // AddInstanceParameters reads.
                        int deviceInstanceID = (Int32)parameterMenuTreeView.SelectedNode.Tag;
                        int menuNoDevClasId = (Int32)parameterMenuTreeView.SelectedNode.Parent.Tag;
                        ArrayList newMemberAttr = new ArrayList();
                        ArrayList instances = new ArrayList();
                        bool retVal = WatbusAPI.GetInstanceElements(menuNoDevClasId, deviceInstanceID, ref instances);
                        if (retVal)
                        {
                            foreach (DeviceMenuInstanceElement instEle in instances)
                            {
                                if (!WatbusAPI.IsFailedElement(instEle))
                                {
                                    DeviceClassMemberValAndAttribute newMemberAttributeVal = new DeviceClassMemberValAndAttribute();
                                    bool retVal1 = WatbusAPI.GetMemberAttributeAndValue(instEle.classID, instEle.instanceID, instEle.memberID, ref newMemberAttributeVal);
                                    if (retVal1)
                                    {
                                        GUIMemberValue newMemberVal = GetPresentationValue(newMemberAttributeVal);
                                        newMemberAttr.Add(newMemberVal);
                                    }
                                }
                            }
                        }
                        // Every access to currentControlList takes its SyncRoot lock, the same
                        // lock AddInstanceParameters holds while clearing and filling it.
                        int count1 = 0;
                        lock (currentControlList.SyncRoot)
                        {
                            count1 = currentControlList.Count;
                        }
                        int count2 = newMemberAttr.Count;
                        if (count1 == count2)
                        {
                            // Members are compared by position, so the comparison relies on
                            // GetInstanceElements returning them in the same order both times.
                            for (int jj = 0; jj < count2; jj++)
                            {
                                GUIMemberValue newMemberValue, oldMemberValue;
                                lock (currentControlList.SyncRoot)
                                {
                                    oldMemberValue = (GUIMemberValue)currentControlList[jj];
                                }
                                newMemberValue = (GUIMemberValue)newMemberAttr[jj];
                                if (oldMemberValue.memberName != newMemberValue.memberName ||
                                    (oldMemberValue.memberValue[0] != newMemberValue.memberValue[0] && oldMemberValue.controlType == ControlType.EnumListCombo) ||
                                    (oldMemberValue.controlType != newMemberValue.controlType || oldMemberValue.access != newMemberValue.access ||
                                     oldMemberValue.active != newMemberValue.active || oldMemberValue.presentationUnit != newMemberValue.presentationUnit))
                                {
                                    // For an enum combo whose value changed, the new value array
                                    // is assigned to the stored entry before returning true.
                                    if ((oldMemberValue.memberValue[0] != newMemberValue.memberValue[0])&& oldMemberValue.controlType == ControlType.EnumListCombo)
                                    {
                                        oldMemberValue.memberValue = newMemberValue.memberValue;
                                    }
                                    return true;
                                }
                            }
                        }
                        else
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                string errMsg = "Exception in GetAttributeChangeStatus Method of EditSettingsOnLine.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(errMsg);                
                return false;
            }
        }

        /// <summary>
        /// Rebuilds the panel rows for the instance selected in the tree and records each member's
        /// GUIMemberValue in currentControlList for later comparison by GetAttributeChangeStatus.
        /// It needs a selected node with a parent; otherwise reading the Tags throws and the catch
        /// logs it before any control is added. Failed or unreadable members are skipped without a
        /// row.
        /// </summary>
        public void AddInstanceParameters()
        {
            try
            {
                int instID = (Int32)parameterMenuTreeView.SelectedNode.Tag;
                int devClassIdOfMenuNo = (Int32)parameterMenuTreeView.SelectedNode.Parent.Tag;
                ArrayList instances = new ArrayList();
                bool retVal = WatbusAPI.GetInstanceElements(devClassIdOfMenuNo, instID, ref instances);
                lock (currentControlList.SyncRoot)
                {
                    // The snapshot is cleared even when GetInstanceElements fails, so a failed
                    // read leaves it empty.
                    currentControlList.Clear();
                }
                if (retVal)
                {
                    // i numbers the visible rows from 1 and becomes the index in every control
                    // name of the row; t is the tab index, raised once per value control added.
                    int i = 1;
                    int t = startTabIndex;
                    foreach (DeviceMenuInstanceElement instEle in instances)
                    {
                        if (!WatbusAPI.IsFailedElement(instEle))
                        {
                            DeviceClassMemberValAndAttribute memberAttributeForDeviceName = new DeviceClassMemberValAndAttribute();
                            bool retVal1 = WatbusAPI.GetMemberAttributeAndValue(instEle.classID, instEle.instanceID, instEle.memberID, ref memberAttributeForDeviceName);
                            if (retVal1)
                            {
                                GUIMemberValue memberVal = GetPresentationValue(memberAttributeForDeviceName);
                                lock (currentControlList.SyncRoot)
                                {
                                    // Contains stops an equal GUIMemberValue from being stored
                                    // twice, so the snapshot can hold fewer entries than rows
                                    // added.
                                    if (!currentControlList.Contains(memberVal))
                                    {
                                        currentControlList.Add(memberVal);
                                    }
                                }
                                // control sets whether the row's labels are enabled: true for the
                                // two active states, false for the inactive ones. All four listed
                                // states are visible; any other value leaves visible false and the
                                // member gets no row and no progress step.
                                bool control = false, visible = false;
                                switch (memberVal.active)
                                {
                                    case ActiveAttribute.NotSupportedInactiveElement:
                                        {
                                            control = false;
                                            visible = true;
                                        } break;
                                    case ActiveAttribute.NotSupportedActiveElement:
                                        {
                                            control = true;
                                            visible = true;
                                        } break;
                                    case ActiveAttribute.SupportedInactiveElement:
                                        {
                                            control = false;
                                            visible = true;
                                        } break;
                                    case ActiveAttribute.SupportedActiveElement:
                                        {
                                            control = true;
                                            visible = true;
                                        } break;
                                }
                                if (visible)
                                {
                                    // Row names use the member name as prefix, so AlignControls
                                    // relies on the row index rather than the name to pair
                                    // controls.
                                    AddLabel(memberVal.memberName + "#LblParam|" + i, (memberVal.memberName +" "), locXOfMemberName, locYOfMemberName, control);
                                    CalculateNextControlsLoc(memberVal.memberName + "#LblParam|" + i);
                                    string attributeVal = "";
                                    switch (memberVal.controlType)
                                    {
                                        case ControlType.EnumListCombo:
                                            {
                                                string[] controlProperties = new string[10];
                                                controlProperties[0] = memberVal.presentation.ToString();
                                                controlProperties[1] = memberVal.readAccess.ToString();
                                                controlProperties[2] = instEle.classID.ToString();
                                                controlProperties[3] = instEle.instanceID.ToString();
                                                controlProperties[4] = instEle.memberID.ToString();
                                                controlProperties[5] = memberVal.representation.ToString();
                                                attributeVal = memberVal.memberValue[0].ToString();
                                                controlProperties[7] = memberVal.access.ToString();
                                                // Both branches store the current value text in slot
                                                // 6; an empty value stays empty.
                                                if (attributeVal == "")
                                                {
                                                    controlProperties[6] = "";
                                                    attributeVal = "";
                                                }
                                                else
                                                {
                                                    controlProperties[6] = attributeVal;
                                                }
                                                // The combo box is given the member's enum list,
                                                // with the first item whose Text equals the current
                                                // value selected, or a new empty enumItems when none
                                                // matches.
                                                enumItems ee=new enumItems(),selectedItem= ee;
                                                for (int j = 0; j < memberVal.enumlist.Count; j++)
                                                {
                                                    ee = (enumItems)memberVal.enumlist[j];
                                                    if (ee.Text == attributeVal)
                                                    {
                                                        selectedItem = ee;
                                                        break;
                                                    }
                                                }
                                                AddCombobox(memberVal.memberName + "#Cmb|" + i, memberVal.enumlist, locXOfMemberValue, locYOfMemberValue, selectedItem, memberVal.access, controlProperties, t);
                                                t++;
                                                CalculatePresentationLabelPos(memberVal.memberName+"#Cmb|"+i);
                                                // The unit label is named after the unit text with
                                                // this row's index, which is how AlignControls finds
                                                // it again.
                                                AddLabel(memberVal.presentationUnit+"#LblUnit|"+i, memberVal.presentationUnit, locXOfPresentationLabel, locYOfPresentationLabel, control);
                                            } break;
                                        case ControlType.IdListCombo:
                                            {
                                                string[] controlProperties = new string[10];
                                                controlProperties[0] = memberVal.presentation.ToString();
                                                controlProperties[1] = memberVal.readAccess.ToString();
                                                controlProperties[2] = instEle.classID.ToString();
                                                controlProperties[3] = instEle.instanceID.ToString();
                                                controlProperties[4] = instEle.memberID.ToString();
                                                controlProperties[5] = memberVal.representation.ToString();
                                                attributeVal = memberVal.memberValue[0].ToString();
                                                controlProperties[7] = memberVal.access.ToString();
                                                if (attributeVal == "")
                                                {
                                                    controlProperties[6] = "";
                                                    attributeVal = "";
                                                }
                                                else
                                                {
                                                    controlProperties[6] = attributeVal;
                                                }
                                                // When no enum text matches the current value, the
                                                // item passed as selected has Text "junk" and Id
                                                // 999.
                                                enumItems ee= new enumItems(),selectedItem = ee;
                                                ee.Text = "junk";
                                                ee.Id = 999;
                                                selectedItem = ee;
                                                for (int j = 0; j < memberVal.enumlist.Count; j++)
                                                {
                                                    ee = (enumItems)memberVal.enumlist[j];
                                                    if (ee.Text == attributeVal)
                                                    {
                                                        selectedItem = ee;
                                                        break;
                                                    }
                                                }
                                                // As in the enum case, this combo box is filled
                                                // from the member's enum list, the only list of
                                                // enumItems that AddCombobox can show.
                                                AddCombobox(memberVal.memberName + "#Cmb|" + i, memberVal.enumlist, locXOfMemberValue, locYOfMemberValue, selectedItem, memberVal.access, controlProperties,t);
                                                t++;
                                                CalculatePresentationLabelPos(memberVal.memberName + "#Cmb|" + i);
                                                AddLabel(memberVal.presentationUnit+"#LblUnit|"+i, memberVal.presentationUnit, locXOfPresentationLabel, locYOfPresentationLabel, control);
                                            } break;
                                        case ControlType.TextBoxOnly:
                                            {
                                                string[] controlProperties = new string[10];
                                                controlProperties[0] = memberVal.presentation.ToString();
                                                controlProperties[1] = memberVal.readAccess.ToString();
                                                controlProperties[2] = instEle.classID.ToString();
                                                controlProperties[3] = instEle.instanceID.ToString();
                                                controlProperties[4] = instEle.memberID.ToString();
                                                controlProperties[5] = memberVal.representation.ToString();
                                                controlProperties[6] = memberVal.maxValue[0].ToString();
                                                controlProperties[7] = memberVal.minValue[0].ToString();
                                                controlProperties[8] = memberVal.memberValue[0].ToString();
                                                controlProperties[9] = memberVal.access.ToString();
                                                // The direct cast to string throws if the first
                                                // value is not a string, and the catch then ends the
                                                // method, so later members get no row.
                                                AddTextBox(memberVal.memberName + "#Txt|" + i, (string)memberVal.memberValue[0], locXOfMemberValue, locYOfMemberValue, memberVal.access, controlProperties, t);
                                                t++;
                                                CalculatePresentationLabelPos(memberVal.memberName + "#Txt|" + i);
                                                AddLabel(memberVal.presentationUnit+"#LblUnit|"+i, memberVal.presentationUnit, locXOfPresentationLabel, locYOfPresentationLabel, control);
                                            } break;
                                        // Any other control type still gets its label, with no
                                        // value control and no unit label, and still uses up a row
                                        // index.
                                        default: break;
                                    }
                                    i++;
                                    // The counter only grows by 3 per visible row while it is
                                    // below 80, so it stops at 80 to 82. Starting from 0 it goes
                                    // 0, 3, ... 78, 81 and then holds. The lock is on the class
                                    // type rather than an instance.
                                    lock (typeof(EditSettingsOnLine))
                                    {
                                        if (discoveryProgressCounter < 80)
                                        {
                                            discoveryProgressCounter += 3;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }      
            }
            catch (Exception ex)
            {
                string errMsg = "Exception in AddInstanceParameters Method of EditSettingsOnLine.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(errMsg);
            }
        }

        /// <summary>
        /// Reads the device name member and returns its trimmed first value, or "Not Available"
        /// when the XML lookup or the read fails or an exception is caught. Unlike
        /// AddDeviceParameters it does not check IsFailedElement, and it changes no control or
        /// cached selection, so it can be called without a page instance.
        /// </summary>
        public static string GetDeviceName()
        {
            string deviceName = "Not Available";
            try
            {
                int[] deviceNameIDs = new int[3];
                DeviceClassMemberValAndAttribute memberAttributeForDeviceName = new DeviceClassMemberValAndAttribute();
                GUIMemberValue deviceNameValue = new GUIMemberValue();
                bool retVal = FileAPI.GetClassMemberInstanceIDFromXML("Device Name", ref deviceNameIDs);
                if (retVal)
                {
                    bool retVal1 = WatbusAPI.GetMemberAttributeAndValue(deviceNameIDs[0], deviceNameIDs[1], deviceNameIDs[2], ref memberAttributeForDeviceName);
                    if (retVal1)
                    {
                        deviceNameValue = GetPresentationValue(memberAttributeForDeviceName);
                        deviceName = Convert.ToString(deviceNameValue.memberValue[0]);
                        return deviceName.Trim();
                    }
                }
            }
            catch (Exception ex)
            {
                string errMsg = "Exception in GetDeviceName Method of EditSettingsOnLine.cs due to: " + ex.Message;
                ErrorLog.WriteLogLine(errMsg);
            }
            return deviceName;
        }
    }
}
