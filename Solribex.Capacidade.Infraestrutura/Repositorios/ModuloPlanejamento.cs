/*
 * Maps plans, micro-plans, service orders, drivers and the links between work fronts and those
 * planning levels to rows for the PostgreSQL base repository. Plans, micro-plans and service
 * orders have a single-number identity. A driver is keyed by person and vehicle, and each
 * work-front link by its two ends, so those repositories override Chave and pass 2 to the base.
 * Optional values are set after construction through the aggregates' Alterar methods, which keeps
 * the constructors to the required fields.
 */
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloPlanejamento.AgregadoFrenteTrabalhoMicroPlanejamento;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloPlanejamento.AgregadoFrenteTrabalhoOrdemServico;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloPlanejamento.AgregadoFrenteTrabalhoPlanejamento;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloPlanejamento.AgregadoMicroPlanejamento;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloPlanejamento.AgregadoMotorista;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloPlanejamento.AgregadoOrdemServico;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloPlanejamento.AgregadoPlanejamento;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloPlanejamento;
using Solribex.Capacidade.Infraestrutura.Persistencia;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Infraestrutura.Repositorios
{
    internal sealed record LinhaPlanejamento(int Identidade, string Nome);

    /// <summary>
    /// A micro-plan row. NomeCurto is null when no short name is set.
    /// </summary>
    internal sealed record LinhaMicroPlanejamento(int Identidade, int Planejamento, string Nome, string NomeCurto);

    /// <summary>
    /// A service order row. DataCriacao is required, unlike the short name.
    /// </summary>
    internal sealed record LinhaOrdemServico(int Identidade, int MicroPlanejamento, string Nome, string NomeCurto, DateTime DataCriacao);

    /// <summary>
    /// A driver row. Person and vehicle together form the key, with no separate identity column.
    /// </summary>
    internal sealed record LinhaMotorista(int Pessoa, int Veiculo, DateTime DataCriacao);

    /// <summary>
    /// Link rows carry only their two key values, and the repositories below map nothing else.
    /// </summary>
    internal sealed record LinhaFrenteTrabalhoPlanejamento(int FrenteTrabalho, int Planejamento);

    internal sealed record LinhaFrenteTrabalhoMicroPlanejamento(int FrenteTrabalho, int MicroPlanejamento);

    internal sealed record LinhaFrenteTrabalhoOrdemServico(int FrenteTrabalho, int OrdemServico);

    internal sealed class RepositorioPlanejamentoPostgres(BancoDados banco)
        : RepositorioPostgres<Planejamento, IdentidadePlanejamento, LinhaPlanejamento>(banco, "planejamento"), RepositorioPlanejamento
    {
        protected override LinhaPlanejamento Linha(Planejamento planejamento) => new(planejamento.Identidade.Valor, planejamento.Nome.Valor);

        protected override Planejamento Agregado(LinhaPlanejamento linha) => new(new(linha.Identidade), new(linha.Nome));
    }

    internal sealed class RepositorioMicroPlanejamentoPostgres(BancoDados banco)
        : RepositorioPostgres<MicroPlanejamento, IdentidadeMicroPlanejamento, LinhaMicroPlanejamento>(banco, "micro_planejamento"),
            RepositorioMicroPlanejamento
    {
        /// <summary>
        /// Checks the nomecurto column through the base repository. The service-order repository
        /// runs the same check on its own table.
        /// </summary>
        public Task<bool> NomeCurtoExiste(NomeCurtoEntidade nomeCurto, CancellationToken cancellationToken) =>
            ValorExiste("nomecurto", nomeCurto, cancellationToken);

        /// <summary>
        /// A null short name is stored as a null column and read back as no short name.
        /// </summary>
        protected override LinhaMicroPlanejamento Linha(MicroPlanejamento micro) =>
            new(micro.Identidade.Valor, micro.Planejamento.Valor, micro.Nome.Valor, micro.NomeCurto?.Valor);

        protected override MicroPlanejamento Agregado(LinhaMicroPlanejamento linha)
        {
            var micro = new MicroPlanejamento(new(linha.Identidade), new(linha.Planejamento), new(linha.Nome));
            micro.AlterarNomeCurto(linha.NomeCurto == null ? null : new NomeCurtoEntidade(linha.NomeCurto));
            return micro;
        }
    }

    internal sealed class RepositorioOrdemServicoPostgres(BancoDados banco)
        : RepositorioPostgres<OrdemServico, IdentidadeOrdemServico, LinhaOrdemServico>(banco, "ordem_servico"), RepositorioOrdemServico
    {
        public Task<bool> NomeCurtoExiste(NomeCurtoEntidade nomeCurto, CancellationToken cancellationToken) =>
            ValorExiste("nomecurto", nomeCurto, cancellationToken);

        /// <summary>
        /// DataCriacao.Valor is written as it is, without the UTC conversion that the driver
        /// repository applies.
        /// </summary>
        protected override LinhaOrdemServico Linha(OrdemServico ordem) => new(ordem.Identidade.Valor, ordem.MicroPlanejamento.Valor, ordem.Nome.Valor,
            ordem.NomeCurto?.Valor, ordem.DataCriacao.Valor);

        /// <summary>
        /// Builds the order from the required columns first, then applies the optional short name
        /// and the stored creation date.
        /// </summary>
        protected override OrdemServico Agregado(LinhaOrdemServico linha)
        {
            var ordem = new OrdemServico(new(linha.Identidade), new(linha.MicroPlanejamento), new(linha.Nome));
            ordem.AlterarNomeCurto(linha.NomeCurto == null ? null : new NomeCurtoEntidade(linha.NomeCurto));
            ordem.AlterarDataCriacao(new(linha.DataCriacao));
            return ordem;
        }
    }

    /// <summary>A driver; its creation date stored as UTC, a date without a zone taken as the server's local time.</summary>
    internal sealed class RepositorioMotoristaPostgres(BancoDados banco)
        : RepositorioPostgres<Motorista, IdentidadeMotorista, LinhaMotorista>(banco, "motorista", 2), RepositorioMotorista
    {
        /// <summary>
        /// Person first, then vehicle, the same order as the first two columns of LinhaMotorista.
        /// </summary>
        protected override object[] Chave(IdentidadeMotorista identidade) => [identidade.Pessoa.Valor, identidade.Veiculo.Valor];

        /// <summary>
        /// ToUniversalTime leaves a value already marked UTC unchanged and converts a local one
        /// using the server's zone. For example, 10:00 local at UTC−3 is stored as 13:00.
        /// </summary>
        protected override LinhaMotorista Linha(Motorista motorista) =>
            new(motorista.Identidade.Pessoa.Valor, motorista.Identidade.Veiculo.Valor, motorista.DataCriacao.ToUniversalTime());

        /// <summary>
        /// The stored date is passed back as it was read, with no conversion to local time.
        /// </summary>
        protected override Motorista Agregado(LinhaMotorista linha) => new(new(new(linha.Pessoa), new(linha.Veiculo)), linha.DataCriacao);
    }

    internal sealed class RepositorioFrenteTrabalhoPlanejamentoPostgres(BancoDados banco)
        : RepositorioPostgres<FrenteTrabalhoPlanejamento, IdentidadeFrenteTrabalhoPlanejamento, LinhaFrenteTrabalhoPlanejamento>(
            banco, "frente_trabalho_planejamento", 2), RepositorioFrenteTrabalhoPlanejamento
    {
        /// <summary>
        /// Key order is work front, then plan. The other two link repositories follow the same
        /// pattern with micro-plan and service order.
        /// </summary>
        protected override object[] Chave(IdentidadeFrenteTrabalhoPlanejamento identidade) =>
            [identidade.FrenteTrabalho.Valor, identidade.Planejamento.Valor];

        protected override LinhaFrenteTrabalhoPlanejamento Linha(FrenteTrabalhoPlanejamento vinculo) =>
            new(vinculo.Identidade.FrenteTrabalho.Valor, vinculo.Identidade.Planejamento.Valor);

        /// <summary>
        /// The inner constructor builds the two-part identity, which is the link's only content.
        /// </summary>
        protected override FrenteTrabalhoPlanejamento Agregado(LinhaFrenteTrabalhoPlanejamento linha) =>
            new(new(new(linha.FrenteTrabalho), new(linha.Planejamento)));
    }

    internal sealed class RepositorioFrenteTrabalhoMicroPlanejamentoPostgres(BancoDados banco)
        : RepositorioPostgres<FrenteTrabalhoMicroPlanejamento, IdentidadeFrenteTrabalhoMicroPlanejamento, LinhaFrenteTrabalhoMicroPlanejamento>(
            banco, "frente_trabalho_micro_planejamento", 2), RepositorioFrenteTrabalhoMicroPlanejamento
    {
        /// <summary>
        /// Work front, then micro-plan, matching the row's column order.
        /// </summary>
        protected override object[] Chave(IdentidadeFrenteTrabalhoMicroPlanejamento identidade) =>
            [identidade.FrenteTrabalho.Valor, identidade.MicroPlanejamento.Valor];

        protected override LinhaFrenteTrabalhoMicroPlanejamento Linha(FrenteTrabalhoMicroPlanejamento vinculo) =>
            new(vinculo.Identidade.FrenteTrabalho.Valor, vinculo.Identidade.MicroPlanejamento.Valor);

        protected override FrenteTrabalhoMicroPlanejamento Agregado(LinhaFrenteTrabalhoMicroPlanejamento linha) =>
            new(new(new(linha.FrenteTrabalho), new(linha.MicroPlanejamento)));
    }

    internal sealed class RepositorioFrenteTrabalhoOrdemServicoPostgres(BancoDados banco)
        : RepositorioPostgres<FrenteTrabalhoOrdemServico, IdentidadeFrenteTrabalhoOrdemServico, LinhaFrenteTrabalhoOrdemServico>(
            banco, "frente_trabalho_ordem_servico", 2), RepositorioFrenteTrabalhoOrdemServico
    {
        /// <summary>
        /// Work front, then service order, matching the row's column order.
        /// </summary>
        protected override object[] Chave(IdentidadeFrenteTrabalhoOrdemServico identidade) =>
            [identidade.FrenteTrabalho.Valor, identidade.OrdemServico.Valor];

        protected override LinhaFrenteTrabalhoOrdemServico Linha(FrenteTrabalhoOrdemServico vinculo) =>
            new(vinculo.Identidade.FrenteTrabalho.Valor, vinculo.Identidade.OrdemServico.Valor);

        protected override FrenteTrabalhoOrdemServico Agregado(LinhaFrenteTrabalhoOrdemServico linha) =>
            new(new(new(linha.FrenteTrabalho), new(linha.OrdemServico)));
    }
}
