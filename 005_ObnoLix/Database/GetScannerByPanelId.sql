SELECT s.* FROM RackEquipment s JOIN ScannerPort p ON p.ScannerID = s.EquipID
WHERE p.BasePanelID = @panelId AND s.Discriminator = 'Scanner';
