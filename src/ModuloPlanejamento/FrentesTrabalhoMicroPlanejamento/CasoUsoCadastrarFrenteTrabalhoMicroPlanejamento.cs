/*
 * Registers a FrenteTrabalhoMicroPlanejamento link between an existing FrenteTrabalho and an
 * existing MicroPlanejamento. The public Handle wraps the request's two ids in Atributos and asks
 * PreValidacao to confirm both records exist. It then passes the composite identity to the private
 * Handle overload, which builds the aggregate and adds it inside a unit of work. A validation
 * failure returns a not-found event and never opens a unit of work.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEmpresa.FrentesTrabalho.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPlanejamento.FrentesTrabalhoMicroPlanejamento;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPlanejamento.FrentesTrabalhoMicroPlanejamento.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloPlanejamento.MicroPlanejamentos.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloEmpresa.AgregadoFrenteTrabalho;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloPlanejamento.AgregadoFrenteTrabalhoMicroPlanejamento;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloPlanejamento.AgregadoMicroPlanejamento;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloEmpresa;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloPlanejamento;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloPlanejamento.FrentesTrabalhoMicroPlanejamento
{
    internal sealed class CasoUsoCadastrarFrenteTrabalhoMicroPlanejamento : CommandHandler<CadastrarFrenteTrabalhoMicroPlanejamento>
    {
        private readonly RepositorioFrenteTrabalhoMicroPlanejamento repositorioFrenteTrabalhoMicroPlanejamento;
        private readonly RepositorioMicroPlanejamento repositorioMicroPlanejamento;
        private readonly RepositorioFrenteTrabalho repositorioFrenteTrabalho;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoCadastrarFrenteTrabalhoMicroPlanejamento(RepositorioFrenteTrabalhoMicroPlanejamento repositorioFrenteTrabalhoMicroPlanejamento, RepositorioMicroPlanejamento repositorioMicroPlanejamento, RepositorioFrenteTrabalho repositorioFrenteTrabalho, UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioFrenteTrabalhoMicroPlanejamento = repositorioFrenteTrabalhoMicroPlanejamento;
            this.repositorioMicroPlanejamento = repositorioMicroPlanejamento;
            this.repositorioFrenteTrabalho = repositorioFrenteTrabalho;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(CadastrarFrenteTrabalhoMicroPlanejamento request, CancellationToken cancellationToken)
        {
            // Atributos converts the request's two ints into identity types once, so validation
            // and the composite identity use the same values.
            var atributos = new Atributos(request.IdentidadeFrenteTrabalho, request.IdentidadeMicroPlanejamento);

            var erros = await PreValidacao(atributos, cancellationToken).NoSync();

            // PreValidacao signals success with default. Any non-null result, even an empty
            // sequence, is returned as the final outcome.
            if (erros != default) return erros;

            // Reached only when both referenced records were found.
            var identidade = new IdentidadeFrenteTrabalhoMicroPlanejamento(atributos.FrenteTrabalho, atributos.MicroPlanejamento);

            return await Handle(identidade, cancellationToken).NoSync();
        }

        /// <summary>
        /// Checks the FrenteTrabalho first and the MicroPlanejamento second, stopping at the first
        /// missing one. For example, with ids 7 and 3: if 7 does not exist it returns
        /// FrenteTrabalhoNaoEncontrada(7) and never queries for 3. If 7 exists and 3 does not, it
        /// returns MicroPlanejamentoNaoEncontrado(3). If both exist it returns default.
        /// </summary>
        private async Task<IEnumerable<EventMessage>> PreValidacao(Atributos atributos, CancellationToken cancellationToken)
        {
            var frenteTrabalhoFoiEncontrado = await repositorioFrenteTrabalho.Existe(atributos.FrenteTrabalho, cancellationToken).NoSync();
            if (!frenteTrabalhoFoiEncontrado) return Resultado.Evento(new FrenteTrabalhoNaoEncontrada(atributos.FrenteTrabalho.Valor));

            var microPlanejamentoFoiEncontrado = await repositorioMicroPlanejamento.Existe(atributos.MicroPlanejamento, cancellationToken).NoSync();
            if (!microPlanejamentoFoiEncontrado) return Resultado.Evento(new MicroPlanejamentoNaoEncontrado(atributos.MicroPlanejamento.Valor));

            return default;
        }

        /// <summary>
        /// Called only from the public Handle after validation. It creates a new aggregate from the
        /// identity alone and adds it in its own unit of work.
        /// </summary>
        private async Task<IEnumerable<EventMessage>> Handle(IdentidadeFrenteTrabalhoMicroPlanejamento identidade, CancellationToken cancellationToken)
        {
            var frenteTrabalhoMicroPlanejamento = new Modelo.ModuloPlanejamento.AgregadoFrenteTrabalhoMicroPlanejamento.FrenteTrabalhoMicroPlanejamento(identidade);

            // Commit runs only when Begin and Adicionar finish without throwing; the using block
            // disposes the unit of work either way.
            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();

                await repositorioFrenteTrabalhoMicroPlanejamento.Adicionar(frenteTrabalhoMicroPlanejamento, unitOfWork.Context).NoSync();

                unitOfWork.Commit();
            }

            // The event's ids are read back from the aggregate's identity, which holds the values
            // the request supplied.
            return Resultado.Evento(new FrenteTrabalhoMicroPlanejamentoCadastrado(frenteTrabalhoMicroPlanejamento.Identidade.FrenteTrabalho.Valor, frenteTrabalhoMicroPlanejamento.Identidade.MicroPlanejamento.Valor));
        }

        /// <summary>
        /// A private value type bundling the two identities. Its fields are readonly and are set
        /// once, in the constructor.
        /// </summary>
        private readonly struct Atributos
        {
            public readonly IdentidadeFrenteTrabalho FrenteTrabalho;
            public readonly IdentidadeMicroPlanejamento MicroPlanejamento;

            public Atributos(int frenteTrabalho, int microPlanejamento)
            {
                FrenteTrabalho = new IdentidadeFrenteTrabalho(frenteTrabalho);
                MicroPlanejamento = new IdentidadeMicroPlanejamento(microPlanejamento);
            }
        }
    }
}
