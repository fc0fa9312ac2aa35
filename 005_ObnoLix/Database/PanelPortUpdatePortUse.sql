UPDATE Port SET EnablePortUse = @EnablePortUse, IsConnected = @IsConnected WHERE PortId = @PanelPortID;
