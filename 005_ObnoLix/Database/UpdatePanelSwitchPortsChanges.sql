-- Marks as updated the switch ports connected to the ports of the panel @PanelID.
INSERT OR REPLACE INTO Change (EntityType, EntityID, ParentEntityType, ParentID, OldParentID, Status, TimeStamp)
    SELECT 'Port', s.PortId, 'RackEquipment', s.RackEquipmentID, 0, 1, strftime('%Y-%m-%d %H:%M:%f', 'now')
    FROM Port p JOIN PortConnection c ON c.Port1ID = p.PortId OR c.Port2ID = p.PortId
        JOIN Port s ON s.PortId = CASE WHEN c.Port1ID = p.PortId THEN c.Port2ID ELSE c.Port1ID END
    WHERE p.RackEquipmentID = @PanelID AND s.Discriminator = 'SwitchPort';
