UPDATE RackEquipment SET PanelVersion = CAST(@PanelVersion AS int) WHERE EquipID = @PanelID;
