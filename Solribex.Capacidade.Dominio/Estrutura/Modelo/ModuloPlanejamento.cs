/*
 * Declares integer identities for planning, micro-planning and service order, and pair identities
 * for a driver and for a work front's link at each of the three planning levels.
 */
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloEmpresa;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloPessoa;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloVeiculo;

namespace Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloPlanejamento
{
    public sealed record IdentidadePlanejamento(int Valor);

    public sealed record IdentidadeMicroPlanejamento(int Valor);

    public sealed record IdentidadeOrdemServico(int Valor);

    /// <summary>
    /// A driver is the pair of person and vehicle, so one person with two vehicles gives two
    /// distinct drivers.
    /// </summary>
    public sealed record IdentidadeMotorista(IdentidadePessoa Pessoa, IdentidadeVeiculo Veiculo);

    public sealed record IdentidadeFrenteTrabalhoPlanejamento(IdentidadeFrenteTrabalho FrenteTrabalho, IdentidadePlanejamento Planejamento);

    public sealed record IdentidadeFrenteTrabalhoMicroPlanejamento(IdentidadeFrenteTrabalho FrenteTrabalho, IdentidadeMicroPlanejamento MicroPlanejamento);

    public sealed record IdentidadeFrenteTrabalhoOrdemServico(IdentidadeFrenteTrabalho FrenteTrabalho, IdentidadeOrdemServico OrdemServico);
}
